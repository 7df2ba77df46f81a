/*
 * Wraps one HttpClient, set up once from the agent config's proxy fields, and POSTs JSON
 * synchronously. Post blocks on the async calls, so a connection failure surfaces as
 * AggregateException. Any HTTP status, error or not, comes back as the return value, with the body
 * parsed into a WebApiResult for the validators.
 */
using EventUploader.Config;
using EventUploader.Const;
using System.Net;
using System.Net.Http;
using System.Text;

namespace EventUploader.Upload
{
    /// <summary>
    /// WebAPI呼出しクラス
    /// <remarks>エージェント生成設定にプロキシがあれば、それを経由して呼び出します</remarks>
    /// </summary>
    public class WebApiClient
    {
        private readonly HttpClient client;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="config">プロキシ設定を持つエージェント生成設定</param>
        public WebApiClient(AgentConfig config)
        {
            // With no proxy host, UseProxy false ignores any system proxy and connects directly.
            var handler = new HttpClientHandler { UseProxy = false };
            if (!string.IsNullOrEmpty(config.ProxyHost))
            {
                handler.UseProxy = true;
                handler.Proxy = new WebProxy(config.ProxyHost, config.ProxyPort);
                if (!string.IsNullOrEmpty(config.ProxyUser))
                {
                    // Credentials are attached only when a user name is set.
                    handler.Proxy.Credentials = new NetworkCredential(config.ProxyUser, config.ProxyPassword);
                }
            }
            client = new HttpClient(handler);
        }

        /// <summary>
        /// JSONをUTF-8でPOSTし、応答本文を読み取ります。
        /// 接続できない場合は AggregateException が発生します。
        /// </summary>
        /// <param name="uri">呼出し先URI</param>
        /// <param name="json">送信するJSON</param>
        /// <param name="authorization">Authorizationヘッダの値。nullの場合は付けない</param>
        /// <param name="result">応答本文</param>
        /// <returns>HTTPステータスコード</returns>
        public HttpStatusCode Post(string uri, string json, string authorization, out WebApiResult result)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            };
            if (null != authorization)
            {
                // The value is added without validation, so the SAS string goes out exactly as
                // stored and the header parser never checks its format.
                request.Headers.TryAddWithoutValidation(RequestHeaderConst.AUTHORIZATION, authorization);
            }
            using (var response = client.SendAsync(request).Result)
            {
                // The body is read for every status, so the error_id and message of a rejected
                // call reach ValidateNg.
                result = WebApiResult.Parse(response.Content.ReadAsStringAsync().Result);
                return response.StatusCode;
            }
        }
    }
}
