/*
 * Maps the JSON reply of both web APIs onto four string properties by their DataContract names;
 * any member missing from the body stays null. Parse never throws, so callers always get an object
 * to validate.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace EventUploader.Upload
{
    /// <summary>
    /// WebAPIの応答結果
    /// <remarks>DataContractアトリビュートでJSON委譲クラスとしてマーキング</remarks>
    /// </summary>
    [DataContract]
    public class WebApiResult
    {
        /// <summary>
        /// エラーID（<see cref="EventUploader.Const.ErrorId"/>の値）
        /// </summary>
        [DataMember(Name = "error_id")]
        public string ErrorId { get; set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        [DataMember(Name = "message")]
        public string Message { get; set; }

        /// <summary>
        /// 転送先URI
        /// </summary>
        [DataMember(Name = "iothub_host")]
        public string IotHubHost { get; set; }

        /// <summary>
        /// SASトークン
        /// </summary>
        [DataMember(Name = "shared_access_signature")]
        public string SharedAccessSignature { get; set; }

        /// <summary>
        /// 応答本文をJSONとして読み取ります。空またはJSONでない本文は空の結果になります。
        /// </summary>
        /// <param name="body">応答本文</param>
        public static WebApiResult Parse(string body)
        {
            try
            {
                // A null body throws here and an empty or non-JSON body throws in ReadObject; the
                // catch handles both.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(body)))
                {
                    return (WebApiResult)new DataContractJsonSerializer(typeof(WebApiResult)).ReadObject(stream);
                }
            }
            catch (Exception)
            {
                // The empty result has every field null, so a body-less 204 still yields an
                // object, and SasApiValidator rejects a 2xx reply that isn't JSON.
                return new WebApiResult();
            }
        }
    }
}
