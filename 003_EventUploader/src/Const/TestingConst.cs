namespace EventUploader.Const
{
    /// <summary>
    /// テストに関する定数
    /// </summary>
    public class TestingConst
    {
        /// <summary>
        /// 起動パラメータ：アップローダー独自設定ファイルのパス
        /// </summary>
        public const string UPLOADERCONFIGPATH = "uploaderConfigPath";
    }
}
