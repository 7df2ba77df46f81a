/*
 * Holds the device and proxy settings read from an encoded JSON file, with DataContract names
 * mapping properties to snake_case keys. Load gets the JSON text from Base64ReaderWriter and
 * deserializes it with DataContractJsonSerializer. Each failure becomes a ConfigFileException
 * whose exit code marks the failing stage. Save runs the reverse path and works only when IsDebug
 * has been set in code. Filename and IsDebug have no DataMember, so neither is read from or
 * written to the file.
 */
using EventUploader.Utils;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using EventUploader.Exceptions;
using EventUploader.Const;

namespace EventUploader.Config
{
    /// <summary>
    /// エージェント生成設定クラス
    /// <remarks>DataContractアトリビュートでJSON委譲クラスとしてマーキング</remarks>
    /// </summary>
    [DataContract]
    public class AgentConfig
    {
        /// <summary>
        /// 設定ファイル相対パスまたは絶対パス
        /// シリアライズ除外
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        /// 機器ID
        /// </summary>
        [DataMember(Name = "device_id")]
        public string DeviceId { get; set; }

        /// <summary>
        /// コンポーネントが使用する代表MACアドレス
        /// </summary>
        [DataMember(Name = "mac_address")]
        public string MacAddress { get; set; }

        /// <summary>
        /// プロキシサーバーのホスト名
        /// </summary>
        [DataMember(Name = "proxy_host")]
        public string ProxyHost { get; set; }

        /// <summary>
        /// プロキシサーバーのポート番号
        /// </summary>
        [DataMember(Name = "proxy_port")]
        public string ProxyPortStr { get; set; }

        /// <summary>
        /// プロキシサーバーのポート番号
        /// </summary>
        public int ProxyPort
        {
            // Falls back to 80 when the stored text is null, empty or not an integer: "8080" gives
            // 8080 and "abc" gives 80. No range check is made, so "-1" comes back as -1.
            get
            {
                int ret;
                if (!int.TryParse(ProxyPortStr, out ret))
                {
                    return 80;
                }
                return ret;
            }
        }

        /// <summary>
        /// プロキシサーバーのプロキシ認証ユーザーID
        /// </summary>
        [DataMember(Name = "proxy_user")]
        public string ProxyUser { get; set; }

        /// <summary>
        /// プロキシサーバーのプロキシ認証パスワード
        /// </summary>
        [DataMember(Name = "proxy_password")]
        public string ProxyPassword { get; set; }

        /// <summary>
        /// デバッグモードを表す。
        /// シリアライズ除外
        /// </summary>
        public bool IsDebug { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// <remarks>デフォルト値を代入</remarks>
        /// </summary>
        public AgentConfig()
        {
            // DataContractJsonSerializer does not run this constructor when loading, but IsDebug
            // is then false anyway as the bool default, so a loaded config cannot Save until
            // IsDebug is set.
            this.IsDebug = false;
        }

        /// <summary>
        /// 指定したパスから設定ファイルを読み込みます。
        /// </summary>
        /// <param name="filename">読み込みファイルパス</param>
        public static AgentConfig Load(string filename)
        {
            AgentConfig config = null;
            try
            {
                // A FormatException raised here is reported below as CD_33.
                var jsonStr = Base64ReaderWriter.ReadAll(filename);

                using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(jsonStr)))
                {
                    // A missing key leaves its property null, while malformed JSON raises
                    // SerializationException, which maps to CD_34.
                    config = (AgentConfig)new DataContractJsonSerializer(typeof(AgentConfig)).ReadObject(stream);
                }
            }
            catch (FormatException fe)
            {
                // base64でのデコード失敗
                SimpleLog.Instance.Error("エージェント生成設定ファイル[{0}]のデコードに失敗しました。",filename);
                SimpleLog.Instance.Write(fe);
                throw new ConfigFileException(EExitCode.CD_33);
            }
            catch (SerializationException se)
            {
                // JSONのデシリアライズ失敗
                SimpleLog.Instance.Error("エージェント生成設定ファイル[{0}]をJSON形式で読取に失敗しました。", filename);
                SimpleLog.Instance.Write(se);
                throw new ConfigFileException(EExitCode.CD_34);
            }
            catch (Exception e)
            {
                // This general catch has to stay last so file access and other errors fall to
                // CD_32, while the two specific failures keep their own codes.
                SimpleLog.Instance.Error("エージェント生成設定ファイル[{0}]の読み取りに失敗しました。", filename);
                SimpleLog.Instance.Write(e);
                throw new ConfigFileException(EExitCode.CD_32);
            }

            // This is reached only after deserialization succeeds, since every catch throws.
            // Filename records the source so the parameterless Save writes back to the same path.
            config.Filename = filename;
            return config;
        }

        /// <summary>
        /// 自身を指定したパスに保存します。
        /// <remarks>エージェント生成設定は編集できません</remarks>
        /// </summary>
        /// <param name="filename">保存ファイルパス</param>
        /// <exception cref="NotImplementedException">テスト用プロパティが本番環境でのテストを試みた場合に発生</exception>
        /// <exception cref="System.ArgumentNullException">引数のファイル名がnullの場合に発生</exception>
        public void Save(string filename)
        {
            // The debug check comes before the argument check, so with IsDebug false even a null
            // filename gives NotImplementedException.
            if (!this.IsDebug) {
                throw new NotImplementedException("テスト用の機能のため、本番用には実装されていません。");
            }

            if (string.IsNullOrEmpty(filename)) {
                throw new ArgumentNullException();
            }

            byte[] jsonBytes= null;
            using (MemoryStream ms = new MemoryStream())
            {
                var serializer = new DataContractJsonSerializer(typeof(AgentConfig));
                // Only DataMember properties are written, under their snake_case names.
                serializer.WriteObject(ms, this);
                jsonBytes = ms.ToArray();
            }
            string encodedStr = Base64ReaderWriter.Encode(jsonBytes);

            // ファイルに保存して完了
            System.IO.File.WriteAllText(filename, encodedStr);

            // Filename changes only after the write succeeds, so a failed Save keeps the old path.
            this.Filename = filename;
        }

        /// <summary>
        /// 自身を、自身のFilenameプロパティで示されるパスに保存します。
        /// </summary>
        public void Save()
        {
            // On an instance built with new, Filename is null, which the overload rejects with
            // ArgumentNullException once IsDebug is true.
            this.Save(this.Filename);
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return $@"
    -----------------------------------
    NASの機器ID         ：[{DeviceId}]
    NASの代表MACアドレス ：[{MacAddress}]
    Proxy設定
        ホスト名        ：[{ProxyHost}]
        ポート番号      ：[{ProxyPortStr}]
        ユーザーID      ：[{ProxyUser}]
        パスワード      ：[{ProxyUser}]
    -----------------------------------";
        }


    }
}
