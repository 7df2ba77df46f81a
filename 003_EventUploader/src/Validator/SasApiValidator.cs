/*
 * Judges SAS API replies for Validator.ValidateResponse; a false result makes IssueSas fail, and
 * Run then returns CD_64.
 */
using EventUploader.Const;
using EventUploader.Upload;
using EventUploader.Utils;
using System.Net;

namespace EventUploader.Validator
{
    /// <summary>
    /// SAS発行APIのバリデータ
    /// </summary>
    public class SasApiValidator : IWebApiValidator
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        public EExitCode ExitCode { get { return EExitCode.CD_64; } }

        /// <summary>
        /// 転送先URIとSASの両方が返されたことを検査します。
        /// </summary>
        public bool ValidateOk(WebApiResult response, HttpStatusCode statusCode)
        {
            // IssueSas copies both values into the uploader config, so a 2xx reply that lacks
            // either one is treated as a failure.
            if (!string.IsNullOrEmpty(response.IotHubHost) && !string.IsNullOrEmpty(response.SharedAccessSignature))
            {
                return true;
            }
            SimpleLog.Instance.Error("SAS発行APIの応答に転送先URIまたはSASがありません。");
            return false;
        }

        /// <summary>
        /// エラーIDとメッセージを記録します。
        /// </summary>
        public bool ValidateNg(WebApiResult response, HttpStatusCode statusCode)
        {
            // Status, error_id and message are logged together; an error body that isn't JSON logs
            // nulls for the last two.
            SimpleLog.Instance.Error("SAS発行APIがエラーを返しました。ステータス=[{0}] error_id=[{1}] message=[{2}]",
                (int)statusCode, response.ErrorId, response.Message);
            return false;
        }
    }
}
