/*
 * Sends each *.json file in the event pool to the IoT hub, one file at a time in ordinal name
 * order. JsonMessageBuilder turns each file into a message. Send posts that message with the saved
 * SAS and retries by the context's count and interval. Only after a successful send does the post
 * action for the context's action type delete, rename or keep the file. A failing file stays in
 * place, the loop moves on and the exit code is set, so the result is the code of the last
 * failure, or CD_0.
 */
using System;
using System.IO;
using System.Threading;
using EventUploader.Const;
using EventUploader.Core;
using EventUploader.Exceptions;
using EventUploader.Utils;
using EventUploader.Validator;

namespace EventUploader.Upload
{
    /// <summary>
    /// イベントプールのJSONファイルを送信するクラス
    /// </summary>
    public class EventSender
    {
        private readonly IContext context;
        /// <summary>
        /// Shared with Program; ValidateResponse overwrites its ExitCode, which SendAll itself
        /// never reads.
        /// </summary>
        private readonly IValidator validator;
        private readonly WebApiClient client;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventSender(IContext context, IValidator validator, WebApiClient client)
        {
            this.context = context;
            this.validator = validator;
            this.client = client;
        }

        /// <summary>
        /// イベントプールの *.json ファイルを名前順に送信し、送信できたファイルを後処理します。
        /// 送信できなかったファイルはそのまま残し、次のファイルに進みます。
        /// </summary>
        /// <returns>全ファイルを送信できた場合 CD_0、それ以外は最後に発生したエラーの終了コード</returns>
        public EExitCode SendAll()
        {
            var exitCode = EExitCode.CD_0;
            // Files renamed by REN end in .sent and don't match this pattern, so later runs don't
            // send them again.
            var files = Directory.GetFiles(context.EventPoolPath, "*.json");
            // GetFiles promises no order; the ordinal sort fixes it, for example "B.json" before
            // "a.json".
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                string message;
                try
                {
                    message = JsonMessageBuilder.CreateJsonMessage(file);
                }
                catch (JsonFileException e)
                {
                    // A file that can't be turned into a message keeps its own code (192 in the
                    // tests) and stays in the pool.
                    exitCode = e.ExitCode;
                    continue;
                }

                if (!Send(message))
                {
                    SimpleLog.Instance.Error("ファイル[{0}]を送信できませんでした。", file);
                    // Later failures overwrite earlier ones and successes never reset the code: an
                    // unreadable a.json (192) followed by a sent b.json still returns 192.
                    exitCode = EExitCode.CD_128;
                    continue;
                }
                SimpleLog.Instance.Info("ファイル[{0}]を送信しました。", file);

                // A new action is made for each file; exceptions from DoAction are not caught here
                // and end the run through Main.
                var action = CreatePostAction();
                action.SentFilePath = file;
                action.DoAction();
            }
            return exitCode;
        }

        /// <summary>
        /// メッセージを送信します。失敗した場合は SendRetryCount 回まで SendRetryInterval 秒ごとに再送信します。
        /// </summary>
        private bool Send(string message)
        {
            var config = context.UploaderConfig;
            // Attempts run for i = 0 up to SendRetryCount, so there are SendRetryCount + 1 tries;
            // with a count of 1 the sequence is try, sleep, try, then false.
            for (int i = 0; ; i++)
            {
                try
                {
                    WebApiResult result;
                    var status = client.Post(config.IotHubHost, message, config.Sas, out result);
                    if (validator.ValidateResponse(result, status, new IotHubApiValidator()))
                    {
                        return true;
                    }
                }
                catch (AggregateException e)
                {
                    // A connection failure counts as a failed attempt and is retried just like a
                    // rejected reply.
                    SimpleLog.Instance.Write(e);
                }

                if (i >= context.SendRetryCount)
                {
                    return false;
                }
                SimpleLog.Instance.Warn("{0}秒後に再送信します。({1}/{2})", context.SendRetryInterval, i + 1, context.SendRetryCount);
                // The interval is in seconds; an interval of 0 retries at once.
                Thread.Sleep(context.SendRetryInterval * 1000);
            }
        }

        /// <summary>
        /// 処理タイプに応じた後処理を生成します。
        /// </summary>
        private IPostAction CreatePostAction()
        {
            switch (context.ActionType)
            {
                case CommandLineConst.TYPE_DEL:
                    return new PostActionOfDel();
                case CommandLineConst.TYPE_REN:
                    return new PostActionOfRen();
                // Any other action type, or none at all, leaves the sent file where it is.
                default:
                    return new PostActionOfNone();
            }
        }
    }
}
