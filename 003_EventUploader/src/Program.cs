/*
 * Runs the uploader and turns its outcome into the process exit code: the EExitCode from Run, the
 * code an ExitCodeException carries, or CD_255 for any other exception. Run parses the arguments,
 * answers --info early, then checks the arguments, the agent config and the uploader config in
 * that order through one Validator, returning that validator's ExitCode when a check fails. When
 * the uploader config lacks the IoT hub host or the SAS, IssueSas fetches both before EventSender
 * sends the pool. One WebApiClient, built from the agent config, serves both the SAS call and the
 * sends.
 */
using System;
using Codeplex.Data;
using EventUploader.Config;
using EventUploader.Const;
using EventUploader.Core;
using EventUploader.Exceptions;
using EventUploader.Upload;
using EventUploader.Utils;
using EventUploader.Validator;

namespace EventUploader
{
    /// <summary>
    /// イベントアップローダーの起動クラス
    /// </summary>
    class Program
    {
        /// <summary>
        /// エントリポイント
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <returns>終了コード（<see cref="EExitCode"/>）</returns>
        static int Main(string[] args)
        {
            // Console logging is switched on before anything runs, so errors from argument parsing
            // also reach the console.
            SimpleLog.Instance.EnableConsole();
            try
            {
                return (int)Run(args);
            }
            catch (ExitCodeException e)
            {
                // CommandLineException (16-20) と ConfigFileException (32-34, 40)
                SimpleLog.Instance.Error("終了コード=[{0}]", (int)e.ExitCode);
                return (int)e.ExitCode;
            }
            catch (Exception ex)
            {
                SimpleLog.Instance.Write(ex);
                return (int)EExitCode.CD_255;
            }
        }

        /// <summary>
        /// 引数解析、設定読取り、SAS発行、アップロードの順に実行します。
        /// </summary>
        private static EExitCode Run(string[] args)
        {
            var parameters = ArgParser.Parse(args);
            // --info is handled before any validation, so it works without --poolpath or config
            // files.
            if (parameters.ContainsKey(CommandLineConst.INFO))
            {
                var asm = AssemblyWrapper.Instance;
                Console.WriteLine("{0} Version {1}", asm.Title, asm.Version);
                Console.WriteLine(asm.Description);
                Console.WriteLine("{0} {1}", asm.Copyright, asm.Company);
                return EExitCode.CD_0;
            }

            IValidator validator = new Validator.Validator();
            if (!validator.ValidateArgs(parameters))
            {
                return validator.ExitCode;
            }

            ContextHolder.Instance.Parameters = parameters;
            var context = ContextHolder.Instance.CreateInitContext();
            if (!validator.ValidateAgentConfig(context.AgentConfig))
            {
                return validator.ExitCode;
            }
            // This check has to come here because IssueSas below reads config.AuthHost; with a
            // null config that read would throw and end the run as CD_255 instead of CD_36.
            if (null == context.UploaderConfig)
            {
                return EExitCode.CD_36;
            }

            var client = new WebApiClient(context.AgentConfig);
            // Because of &&, IssueSas runs only when the saved config lacks the host or the SAS; a
            // complete config skips it, and --staging then has no effect.
            if (!validator.ValidateUploaderConfig(context.UploaderConfig)
                && !IssueSas(context, validator, client, parameters.ContainsKey(CommandLineConst.STAGING)))
            {
                // A failed issue always ends the run with CD_64, whatever ExitCode the validator
                // recorded.
                return EExitCode.CD_64;
            }

            return new EventSender(context, validator, client).SendAll();
        }

        /// <summary>
        /// SAS発行APIから転送先URIとSASを取得し、アップローダー独自設定ファイルに保存します。
        /// </summary>
        /// <param name="staging">true の場合、ステージング版APIを使用する</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        private static bool IssueSas(IContext context, IValidator validator, WebApiClient client, bool staging)
        {
            var config = context.UploaderConfig;
            // Staging overrides any saved auth host; the change is kept only through the Save call
            // below, which runs only when the issue succeeds.
            if (staging)
            {
                config.AuthHost = UploaderConfig.AUTH_HOST_ST;
                config.AuthHostRaw = UploaderConfig.AUTH_HOST_ST;
            }
            string host = string.IsNullOrEmpty(config.AuthHost) ? ProductConstants.HOSTNAME_AUTH : config.AuthHost;
            // The trailing slash is trimmed so that a host given with or without one gets exactly
            // one slash before api/sas.
            string uri = host.TrimEnd('/') + "/api/sas";

            // Setting members on an empty JSON object builds a one-line body with device_id and
            // mac_address.
            var body = DynamicJson.Parse("{}");
            body.device_id = context.AgentConfig.DeviceId;
            body.mac_address = context.AgentConfig.MacAddress;
            string json = body.ToString();

            SimpleLog.Instance.Info("SASを発行します。URI=[{0}]", uri);
            WebApiResult result;
            try
            {
                // The call sends no Authorization header; even a 2xx reply fails here unless it
                // carries both the host and the SAS.
                var status = client.Post(uri, json, null, out result);
                if (!validator.ValidateResponse(result, status, new SasApiValidator()))
                {
                    return false;
                }
            }
            catch (AggregateException e)
            {
                // Connection failures arrive wrapped in AggregateException; they count as a failed
                // issue (CD_64) rather than reaching Main as CD_255.
                SimpleLog.Instance.Write(e);
                return false;
            }

            // Once saved, a later run passes ValidateUploaderConfig and skips issuing; the staging
            // test reads the stored values back from UploaderConfig.xml.
            config.IotHubHost = result.IotHubHost;
            config.Sas = result.SharedAccessSignature;
            config.Save();
            return true;
        }
    }
}
