namespace EventUploader.Const
{
    /// <summary>
    /// 製品に関する定数
    /// </summary>
    public class ProductConstants
    {

        /// <summary>
        /// API呼出し先ホスト
        /// </summary>
        public const string HOSTNAME_AUTH = "https://api.service.example";

    }
}
