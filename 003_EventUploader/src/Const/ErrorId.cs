namespace EventUploader.Const
{
    /// <summary>
    /// Error IDに関する定数
    /// </summary>
    public class ErrorId
    {
        /// <summary>
        /// 必須チェックでエラー
        /// </summary>
        public const string ERRORID_4000 = "4000";

        /// <summary>
        /// バリデートチェックでエラー
        /// </summary>
        public const string ERRORID_4001 = "4001";

        /// <summary>
        /// サービス利用が許可されていません。
        /// </summary>
        public const string ERRORID_4002 = "4002";

        /// <summary>
        /// オブジェクトが存在しません。
        /// </summary>
        public const string ERRORID_4004 = "4004";

        /// <summary>
        /// リクエストが不正です。
        /// </summary>
        public const string ERRORID_4012 = "4012";

        /// <summary>
        /// 認証エラー
        /// </summary>
        public const string ERRORID_4014 = "4014";

        /// <summary>
        /// JWTトークンの形式エラーのため、jsonデータの解析に失敗した可能性があります。
        /// </summary>
        public const string ERRORID_4015 = "4015";

        /// <summary>
        /// JWTトークンの認証エラー
        /// </summary>
        public const string ERRORID_4016 = "4016";

        /// <summary>
        /// トークンの有効期限切れエラー
        /// </summary>
        public const string ERRORID_4017 = "4017";

        /// <summary>
        /// Not Found
        /// </summary>
        public const string ERRORID_404 = "404";

        /// <summary>
        /// Method not allow
        /// </summary>
        public const string ERRORID_405 = "405";

        /// <summary>
        /// サーバーエラー
        /// </summary>
        public const string ERRORID_5000 = "5000";

        /// <summary>
        /// Blob Storageへのアクセスに失敗しました。
        /// </summary>
        public const string ERRORID_5001 = "5001";

        /// <summary>
        /// DocumentDBへのアクセスに失敗しました。
        /// </summary>
        public const string ERRORID_5002 = "5002";
    }
}
