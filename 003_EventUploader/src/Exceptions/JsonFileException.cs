using EventUploader.Const;

namespace EventUploader.Exceptions
{
    /// <summary>
    /// イベントJSONファイルの読み取りエラー
    /// </summary>
    public class JsonFileException : ExitCodeException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="exitCode">終了コード</param>
        public JsonFileException(EExitCode exitCode) : base(exitCode)
        {
        }
    }
}
