namespace EventUploader.Const
{
    /// <summary>
    /// コマンドラインに関する定数
    /// </summary>
    public class CommandLineConst
    {
        /// <summary>
        /// バージョン表示オプション
        /// </summary>
        public const string INFO = "--info";

        /// <summary>
        /// イベントプールフォルダのパスに関するコマンドラインオプション
        /// </summary>
        public const string POOLPATH = "--poolpath";

        /// <summary>
        /// リトライ回数に関するコマンドラインオプション
        /// </summary>
        public const string RCOUNT = "--rcount";

        /// <summary>
        /// リトライ間隔に関するコマンドラインオプション
        /// </summary>
        public const string RSECONDS = "--rseconds";

        /// <summary>
        /// 【未使用】メッセージ非表示に関するコマンドラインオプション
        /// </summary>
        public const string MESSAGEHIDE = "--messagehide";

        /// <summary>
        /// 送信完了後の処理タイプに関するコマンドラインオプション
        /// </summary>
        public const string TYPE = "--type";

        /// <summary>
        /// エージェント生成設定ファイルの読取り先に関するコマンドラインオプション
        /// </summary>
        public const string CONFIGPATH = "--configpath";

        /// <summary>
        /// TYPEオプションに指定できる値。
        /// 送信完了ファイルをイベントプールから削除する。
        /// </summary>
        public const string TYPE_DEL = "DEL";

        /// <summary>
        /// TYPEオプションに指定できる値。
        /// 送信完了ファイルの拡張子に".sent"を付ける。
        /// </summary>
        public const string TYPE_REN = "REN";

        /// <summary>
        /// TYPEオプションに指定できる値。
        /// 送信成功ファイルをそのままにする。
        /// </summary>
        public const string TYPE_NONE = "NONE";

        /// <summary>
        /// UploaderConfig生成用の代替APIのURL文字列パラメータ
        /// </summary>
        public const string STAGING = "--staging";

    }
}
