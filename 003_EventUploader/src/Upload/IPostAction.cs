namespace EventUploader.Upload
{
    /// <summary>
    /// 送信終了後の後処理
    /// </summary>
    public interface IPostAction
    {
        /// <summary>
        /// 送信成功ファイルのフルパス
        /// </summary>
        string SentFilePath { set; }

        /// <summary>
        /// 後処理実施
        /// </summary>
        void DoAction();
    }
}
