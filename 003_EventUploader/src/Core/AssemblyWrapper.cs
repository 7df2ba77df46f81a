using System;
using System.Text;
using System.Reflection;
using EventUploader.Utils;

namespace EventUploader.Core
{
    /// <summary>
    /// Assembly ラッパークラスです。
    /// </summary>
    public class AssemblyWrapper
    {
        /// <summary>
        /// プログラム名を取得します。
        /// </summary>
        public String Title
        {
            internal set;
            get;
        }

        /// <summary>
        /// プログラムの説明を取得します。
        /// </summary>
        public String Description
        {
            internal set;
            get;
        }

        /// <summary>
        /// プログラムのバージョンを取得します。
        /// </summary>
        public String Version
        {
            internal set;
            get;
        }

        /// <summary>
        /// プログラムのコピーライトを取得します。
        /// </summary>
        public String Copyright
        {
            internal set;
            get;
        }

        /// <summary>
        /// プログラムの名前を取得します。
        /// </summary>
        public String Name
        {
            internal set;
            get;
        }

        /// <summary>
        /// プログラム publisher を取得します。
        /// </summary>
        public String Company
        {
            internal set;
            get;
        }

        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private AssemblyWrapper()
        {
            _assembly = Assembly.GetExecutingAssembly();
            _assemblyName = _assembly.GetName();
            Name = _assemblyName.Name;
            // The singleton is created in a static field initializer, so an exception in this
            // constructor surfaces as TypeInitializationException the first time Instance is used.
            var titleAttr = GetCustomAttributeFirst<AssemblyTitleAttribute>(_assembly);
            Title = (null == titleAttr) ? string.Empty : titleAttr.Title;
            var descAttr = GetCustomAttributeFirst<AssemblyDescriptionAttribute>(_assembly);
            Description = (null == descAttr) ? string.Empty : descAttr.Description;
            Version = ToVersionStr(_assemblyName.Version);
            var copyAttr = GetCustomAttributeFirst<AssemblyCopyrightAttribute>(_assembly);
            Copyright = (null == copyAttr) ? string.Empty : copyAttr.Copyright;
            var compAttr = GetCustomAttributeFirst<AssemblyCompanyAttribute>(_assembly);
            Company = (null == compAttr) ? string.Empty : compAttr.Company;
        }

        /// <summary>
        /// アセンブリの指定した属性を返します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="asm"></param>
        /// <returns></returns>
        private T GetCustomAttributeFirst<T>(Assembly asm)
        {
            // Takes the first attribute of type T, or null when the assembly has none, so the
            // constructor falls back to an empty string.
            var attrs = asm.GetCustomAttributes(typeof(T), false);
            return (0 == attrs.Length) ? default(T) : (T)attrs[0];
        }

        /// <summary>
        /// バージョン文字列を返します。
        /// </summary>
        /// <param name="version">アセンブリバージョン</param>
        /// <returns></returns>
        private string ToVersionStr(Version version)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(version.Major).Append(".").Append(version.Minor);
            return sb.ToString();
        }

        public void PrintTest()
        {

        }

        #region Singleton Pattern
        /// <summary>
        /// AssemblyWrapper クラスのインスタンスを参照します。
        /// </summary>
        public static AssemblyWrapper Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion
        /// <summary><see cref="Assembly"/>を保持します。</summary>
        private Assembly _assembly;
        /// <summary><see cref="AssemblyName"/>を保持します。</summary>
        private AssemblyName _assemblyName;
        /// <summary> <see cref="AssemblyWrapper"/>のインスタンスです。</summary>
        private static AssemblyWrapper _instance = new AssemblyWrapper();
    }
}
