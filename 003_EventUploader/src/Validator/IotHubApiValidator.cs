/*
 * Judges replies from the IoT hub endpoint for Validator.ValidateResponse, which copies CD_128
 * into its ExitCode whenever this returns false.
 */
using EventUploader.Const;
using EventUploader.Upload;
using EventUploader.Utils;
using System.Net;

namespace EventUploader.Validator
{
    /// <summary>
    /// イベント送信先（IoT hub）のバリデータ
    /// </summary>
    public class IotHubApiValidator : IWebApiValidator
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        public EExitCode ExitCode { get { return EExitCode.CD_128; } }

        /// <summary>
        /// 2xx のステータスは送信成功です。
        /// </summary>
        public bool ValidateOk(WebApiResult response, HttpStatusCode statusCode)
        {
            // The body isn't checked, because a successful send may return no body, as with the
            // 204 in the tests.
            return true;
        }

        /// <summary>
        /// ステータスとエラーIDを記録します。
        /// </summary>
        public bool ValidateNg(WebApiResult response, HttpStatusCode statusCode)
        {
            // error_id is null when the reply body wasn't JSON.
            SimpleLog.Instance.Error("イベントの送信がエラーになりました。ステータス=[{0}] error_id=[{1}]",
                (int)statusCode, response.ErrorId);
            return false;
        }
    }
}
