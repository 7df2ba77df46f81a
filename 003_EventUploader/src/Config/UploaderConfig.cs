/*
 * Holds the upload endpoint, access signature and API host, stored as XML by XmlSerializer in
 * paired encoded and plain properties. Load deserializes the file and decodes the raw hub host and
 * SAS into their plain properties. It then picks the API host: the staging constant when the
 * stored value matches it, otherwise the production host. Save encodes the plain values back into
 * the raw ones before serializing and wraps every failure in a ConfigFileException with CD_40.
 * XmlIgnore properties and the read-only IsDebug never reach the file.
 */
using EventUploader.Utils;
using System;
using System.IO;
using System.Xml.Serialization;
using EventUploader.Exceptions;
using EventUploader.Const;
using EventUploader.Properties;

namespace EventUploader.Config
{
    /// <summary>
    /// アップローダー独自設定クラス
    /// <remarks>XMLElementアトリビュートでXML委譲クラスとしてマーキング</remarks>
    /// </summary>
    [XmlRoot("UploaderConfig")]
    public class UploaderConfig
    {
        /// <summary>
        /// API接続先 URI
        /// </summary>
        public static readonly string AUTH_HOST_ST = "http://staging-api.example/";

        /// <summary>
        /// 設定ファイル相対パスまたは絶対パス
        /// シリアライズ除外
        /// </summary>
        [XmlIgnore]
        public string Filename { get; set; }

        /// <summary>
        /// 転送先URIのエンコード済文字列
        /// </summary>
        [XmlElement("iothub_host")]
        public string IotHubHostRaw { get; set; }

        /// <summary>
        /// 転送先URIの平文
        /// </summary>
        [XmlIgnore]
        public string IotHubHost { get; set; }

        /// <summary>
        /// SASトークンのエンコード済文字列
        /// </summary>
        [XmlElement("shared_access_signature")]
        public string SasRaw { get; set; }

        /// <summary>
        /// SASトークンの平文
        /// </summary>
        [XmlIgnore]
        public string Sas { get; set; }

        /// <summary>
        /// API接続先 URIのエンコード済文字列
        /// </summary>
        [XmlElement("auth_host")]
        public string AuthHostRaw { get; set; }

        /// <summary>
        /// API接続先 URIの平文
        /// </summary>
        [XmlIgnore]
        public string AuthHost { get; set; }

        /// <summary>
        /// デバッグモードを表すエンコード済文字列
        /// </summary>
        [XmlElement]
        public string IsDebugStr { get; set; }

        /// <summary>
        /// デバッグモードを表す平文
        /// </summary>
        public bool IsDebug
        {
            get
            {
                bool ret;
                // bool.TryParse accepts only "true" or "false" in any letter case. "1", "yes",
                // null and empty all give false.
                if (!bool.TryParse(IsDebugStr, out ret))
                {
                    return false;
                }
                return ret;
            }
        }

        /// <summary>
        /// ダミー転送ファイルの拡張子文字列を表すエンコード済文字列
        /// </summary>
        [XmlElement]
        public string DummyFileName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploaderConfig()
        {
            IotHubHost = string.Empty;
            Sas = string.Empty;
            // XmlSerializer calls this constructor too, so Filename starts at the settings default
            // until Load replaces it. AuthHost has no default and stays null on a new instance.
            Filename = Settings.Default.DefaultUploaderConfigPath;
        }

        /// <summary>
        /// 指定したパスから独自設定ファイルを読み込みます。
        /// </summary>
        /// <param name="filename">読み込みファイルパス</param>
        public static UploaderConfig Load(string filename)
        {
            UploaderConfig config = null;

            // Nothing here is caught, so a missing file or malformed XML propagates to the caller.
            using (FileStream stream = File.OpenRead(filename))
            {
                var serializer = new XmlSerializer(typeof(UploaderConfig));
                config = (UploaderConfig)serializer.Deserialize(stream);
            }

            config.IotHubHost = Base64ReaderWriter.DecodeToString(config.IotHubHostRaw);
            config.Sas = Base64ReaderWriter.DecodeToString(config.SasRaw);

            // AuthHostRaw is used as stored, not decoded, and gets a trailing slash so that both
            // forms of the staging constant, with or without the slash, match.
            string apihost = config.AuthHostRaw;

            // 最後に'/'を付ける
            if (!string.IsNullOrEmpty(apihost) && !apihost.EndsWith("/"))
            {
                apihost += "/";
            }

            //ステージング版API
            if (apihost == AUTH_HOST_ST)
            {
                // Only an exact, case-sensitive match selects staging. Any other value, including
                // null or empty, falls to ProductConstants.HOSTNAME_AUTH, which has no trailing
                // slash.
                config.AuthHost = AUTH_HOST_ST;
                SimpleLog.Instance.Info("接続先：ステージング環境");
            }
            else
            {
                config.AuthHost = ProductConstants.HOSTNAME_AUTH;
                SimpleLog.Instance.Debug("接続先：本番環境");
            }

            config.Filename = filename;
            return config;
        }

        /// <summary>
        /// 自身を指定したパスに保存します。
        /// </summary>
        /// <param name="filename">保存ファイルパス</param>
        public void Save(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                // This check sits outside the try, so a missing name surfaces as
                // ArgumentNullException rather than ConfigFileException.
                throw new ArgumentNullException();
            }

            try
            {
                // The raw fields are refreshed from the plain ones first so edits to IotHubHost
                // and Sas reach the file. AuthHostRaw is written back as loaded.
                this.IotHubHostRaw = Base64ReaderWriter.Encode(this.IotHubHost);
                this.SasRaw = Base64ReaderWriter.Encode(this.Sas);

                // File.Create replaces any existing file at the path.
                using (FileStream stream = File.Create(filename))
                {
                    var serializer = new XmlSerializer(typeof(UploaderConfig));
                    serializer.Serialize(stream, this);
                }
            }
            catch (Exception e)
            {
                SimpleLog.Instance.Error("設定ファイルの保存に失敗しました。ファイル名=[{0}]", filename);
                SimpleLog.Instance.Write(e);
                throw new ConfigFileException(EExitCode.CD_40);
            }

            // Filename is updated only after a successful write.
            this.Filename = filename;
        }

        /// <summary>
        /// 自身を、自身のFilenameプロパティで示されるパスに保存します。
        /// </summary>
        public void Save()
        {
            // On a new instance this writes to the settings default path that the constructor set.
            this.Save(this.Filename);
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return $@"
    -----------------------------------
    JSONファイル送信用URI     ：[{this.IotHubHost}]
    SAS                     ：[{this.Sas}]
    SASキー発行URL(テスト用)  ：[{this.AuthHost}]
    -----------------------------------";
        }
    }
}
