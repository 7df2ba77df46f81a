namespace EventUploader.Const
{
    /// <summary>
    ///  Request Header に関する定数
    /// </summary>
    public class RequestHeaderConst
    {
        /// <summary>
        /// Authorization
        /// </summary>
        public const string AUTHORIZATION = "Authorization";
    }
}
