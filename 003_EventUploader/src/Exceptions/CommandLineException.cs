using EventUploader.Const;

namespace EventUploader.Exceptions
{
    /// <summary>
    /// コマンドライン引数の解析エラー
    /// </summary>
    public class CommandLineException : ExitCodeException
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="exitCode">終了コード</param>
        public CommandLineException(EExitCode exitCode) : base(exitCode)
        {
        }
    }
}
