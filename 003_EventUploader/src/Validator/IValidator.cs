using EventUploader.Config;
using EventUploader.Const;
using System.Collections.Generic;
using System.Net;
using EventUploader.Upload;

namespace EventUploader.Validator
{
    /// <summary>
    /// バリデータインターフェース
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        EExitCode ExitCode { get; }

        /// <summary>
        /// コマンドライン引数の妥当性検査を行う。
        /// </summary>
        /// <param name="parameters">検査対象のコマンドライン引数</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateArgs(Dictionary<string, object> parameters);

        /// <summary>
        /// エージェント生成設定の妥当性検査を行う。
        /// </summary>
        /// <param name="config">検査対象のエージェント生成設定</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateAgentConfig(AgentConfig config);

        /// <summary>
        /// アップローダー独自設定の妥当性検査を行う。
        /// </summary>
        /// <param name="config">検査対象の独自設定</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateUploaderConfig(UploaderConfig config);

        /// <summary>
        /// API 応答の妥当性検査を行う。
        /// </summary>
        /// <param name="response">検証対象のレスポンス文字列</param>
        /// <param name="statusCode">検証対象のHTTPステータスコード</param>
        /// <param name="webApiValidator">WebAPIの呼出し元に基づいたバリデータ生成するための式</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateResponse(WebApiResult response, HttpStatusCode statusCode, IWebApiValidator webApiValidator);
    }

    /// <summary>
    /// バリデータが使用するWebApi用バリデータ
    /// <remarks>使用しているWebApiの呼出し元ごとにエラーメッセージなどの挙動を変えるポリモーフィズム</remarks>
    /// </summary>
    public interface IWebApiValidator
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        EExitCode ExitCode { get; }

        /// <summary>
        /// APIの成功時の挙動
        /// </summary>
        /// <param name="response">検証対象のレスポンス</param>
        /// <param name="statusCode">検証対象のステータスコード</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateOk(WebApiResult response, HttpStatusCode statusCode);

        /// <summary>
        /// APIの失敗時の挙動
        /// </summary>
        /// <param name="response">検証対象のレスポンス</param>
        /// <param name="statusCode">検証対象のステータスコード</param>
        /// <returns>結果。 true 正常，false 異常</returns>
        bool ValidateNg(WebApiResult response, HttpStatusCode statusCode);
    }
}
