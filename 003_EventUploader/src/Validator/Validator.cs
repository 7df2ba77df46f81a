/*
 * One instance checks the arguments, the agent config, the uploader config and every web API reply
 * in turn. Each failing check except ValidateUploaderConfig records its code in ExitCode, which
 * Run returns. Passing checks leave ExitCode unchanged, so it always holds the code of the latest
 * failure.
 */
using EventUploader.Config;
using EventUploader.Const;
using EventUploader.Upload;
using EventUploader.Utils;
using System.Collections.Generic;
using System.Net;

namespace EventUploader.Validator
{
    /// <summary>
    /// バリデータ実装クラス
    /// </summary>
    public class Validator : IValidator
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        public EExitCode ExitCode { get; private set; }

        /// <summary>
        /// --poolpath が指定されていることを検査します。
        /// </summary>
        public bool ValidateArgs(Dictionary<string, object> parameters)
        {
            if (parameters.ContainsKey(CommandLineConst.POOLPATH))
            {
                return true;
            }
            SimpleLog.Instance.Error("{0} が指定されていません。", CommandLineConst.POOLPATH);
            ExitCode = EExitCode.CD_19;
            return false;
        }

        /// <summary>
        /// 機器IDが空でないことを検査します。
        /// </summary>
        public bool ValidateAgentConfig(AgentConfig config)
        {
            // A missing or empty device ID fails, since IssueSas sends it to the SAS API.
            if (!string.IsNullOrEmpty(config.DeviceId))
            {
                return true;
            }
            SimpleLog.Instance.Error("エージェント生成設定ファイル[{0}]に機器IDがありません。", config.Filename);
            ExitCode = EExitCode.CD_35;
            return false;
        }

        /// <summary>
        /// 転送先URIとSASが揃っていることを検査します。
        /// </summary>
        public bool ValidateUploaderConfig(UploaderConfig config)
        {
            // This only tells Run whether SAS issuing can be skipped; a false result sets no
            // ExitCode because Run then calls IssueSas instead of failing.
            return null != config && !string.IsNullOrEmpty(config.IotHubHost) && !string.IsNullOrEmpty(config.Sas);
        }

        /// <summary>
        /// 2xx のステータスは ValidateOk、それ以外は ValidateNg で検査します。
        /// </summary>
        public bool ValidateResponse(WebApiResult response, HttpStatusCode statusCode, IWebApiValidator webApiValidator)
        {
            int code = (int)statusCode;
            // The numeric status is range-checked: 204 goes to ValidateOk, while 401 or 404 goes
            // to ValidateNg.
            bool ret = (200 <= code && code < 300)
                ? webApiValidator.ValidateOk(response, statusCode)
                : webApiValidator.ValidateNg(response, statusCode);
            if (!ret)
            {
                // Only a failure copies the API's exit code; a success does not clear a code set
                // earlier.
                ExitCode = webApiValidator.ExitCode;
            }
            return ret;
        }
    }
}
