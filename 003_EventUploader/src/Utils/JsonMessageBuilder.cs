/*
 * Reads a JSON file, stamps it with this program's name and version as upld_name and upld_ver, and
 * returns the serialized text with escaped slashes restored. The version comes from
 * AssemblyWrapper as major.minor. ToJsonMessage copies the dev_id field, when present, to
 * Debug_dev_id. Any failure while reading or parsing is logged and becomes a JsonFileException
 * with CD_192.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using EventUploader.Exceptions;
using Codeplex.Data;
using EventUploader.Core;
using EventUploader.Const;

namespace EventUploader.Utils
{
    /// <summary>
    ///  <see cref="JsonMessageBuilder"/>ビルダークラスです。
    /// </summary>
    public class JsonMessageBuilder
    {
        /// <summary>
        /// アップロードファイル名を取得/設定します。
        /// </summary>
        public string Filename
        {
            get;
            set;
        }

        /// <summary>
        /// 実行プログラム名を取得/設定します。
        /// </summary>
        public string ProgramName
        {
            get;
            set;
        }

        /// <summary>
        /// 実行プログラムバージョンを取得/設定します。
        /// </summary>
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// dev_id
        /// </summary>
        public string Debug_dev_id
        {
            get;
            set;
        }

        /// <summary>
        /// APPLICATION
        /// </summary>
        private readonly static string PROGRAM_NAME = "WIUPLD";
        /// <summary>
        /// Each key is replaced by its value in the serialized text; the one entry turns an escaped
        /// slash back into a plain slash.
        /// </summary>
        private readonly static Dictionary<string, string> FILTER_DIC = new Dictionary<string, string> { { "\\/", "/" } };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filename">アップロードファイル名</param>
        public JsonMessageBuilder(string filename)
        {
            Filename = filename;
            ProgramName = PROGRAM_NAME;
            Version = AssemblyWrapper.Instance.Version;
        }

        public string ToJsonMessage()
        {
            string result = string.Empty;
            try
            {
                var json = DynamicJson.Parse(File.ReadAllText(Filename));
                // Assigning these members overwrites them when the file already has them and adds
                // them otherwise.
                json.upld_name = ProgramName;
                json.upld_ver = Version;

                // A failure while reading dev_id is swallowed, so a file without that field still
                // converts; Debug_dev_id then keeps its earlier value.
                try { Debug_dev_id = json.dev_id; }
                catch (Exception) { }
                result = json.ToString();

                // エスケープされたスラッシュ「\/」を元の文字「/」に戻します。
                result = FilterUnescape(result);
            }
            catch (Exception ex)
            {
                // The original exception is logged, not attached to the thrown one, so callers see
                // only the exit code.
                SimpleLog.Instance.Error("JSONファイル[{0}]の読み取りに失敗しました。", Filename);
                SimpleLog.Instance.Write(ex);
                throw new JsonFileException(EExitCode.CD_192);
            }
            return result;
        }

        /// <summary>
        /// JsonMessageファクトリメソッドです。
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string CreateJsonMessage(string filename)
        {
            JsonMessageBuilder builder = new JsonMessageBuilder(filename);
            return builder.ToJsonMessage();
        }

        private static string FilterUnescape(string json)
        {
            if (string.IsNullOrEmpty(json)) { return json; }
            string ret = json;
            foreach (var v in FILTER_DIC)
            {
                // For example, a\/b in the serialized text becomes a/b.
                ret = ret.Replace(v.Key, v.Value);
            }
            return ret;
        }
    }
}
