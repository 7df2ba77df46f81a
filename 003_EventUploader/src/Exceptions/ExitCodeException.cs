using System;
using EventUploader.Const;

namespace EventUploader.Exceptions
{
    /// <summary>
    /// 終了コードを保持する例外の基底クラス
    /// </summary>
    public class ExitCodeException : Exception
    {
        /// <summary>
        /// 終了コード
        /// </summary>
        public EExitCode ExitCode { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="exitCode">終了コード</param>
        public ExitCodeException(EExitCode exitCode) : base(exitCode.ToString())
        {
            ExitCode = exitCode;
        }
    }
}
