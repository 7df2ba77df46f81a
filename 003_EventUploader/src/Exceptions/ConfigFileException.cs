using EventUploader.Const;

namespace EventUploader.Exceptions
{
    /// <summary>
    /// 設定ファイルの読み書きエラー
    /// </summary>
    public class ConfigFileException : ExitCodeException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="exitCode">終了コード</param>
        public ConfigFileException(EExitCode exitCode) : base(exitCode)
        {
        }
    }
}
