using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

using EventUploader.Properties;
using System.Diagnostics;

namespace EventUploader.Utils
{
    public class SimpleLog
    {
        /// <summary>
        /// trace source を取得/挿入するプロパティです。
        /// </summary>
        /// <value>The handler.</value>
        public TraceSource TraceHandler { get; protected set; }

        /// <summary>
        /// セパレート文字を定義します。
        /// </summary>
        private const string SEPARATOR = " ";

        /// <summary>
        /// イベントIDです。
        /// </summary>
        private const int event_id = 0;
        
        /// <summary>
        /// log level-string 対応辞書です。
        /// </summary>
        private readonly Dictionary<SourceLevels, string> level_string_dic = new Dictionary<SourceLevels, string> {
            { SourceLevels.Verbose, "DEBUG"} ,
            { SourceLevels.Information, "INFO" },
            { SourceLevels.Warning, "WARN"} ,
            { SourceLevels.Error, "ERROR" },
            { SourceLevels.Critical, "FATAL" },
            { SourceLevels.All, "ALL" }
        };

        private static readonly ConsoleTraceListener _Console = new ConsoleTraceListener();
        private SimpleLog()
        {
            //ログレベルの取得
            TraceHandler = createTraceSource();
            ExceptionLogLevel = getDefaultExceptionLogLevel();
        }
        /// <summary>
        /// The source name is "Uploader"; its switch level comes from Settings.LogLevel.
        /// </summary>
        private TraceSource createTraceSource()
        {
            return new TraceSource("Uploader") { Switch = { Level = getDefaultSourceLevels() } };
        }

        private SourceLevels getDefaultSourceLevels()
        {
            //取得に失敗したらデフォルトはErrorとして扱う
            var logLevel = SourceLevels.Error;
            var src = Settings.Default;
            // SourceLevels is an enum, so this test is always true and the configured value is
            // always used.
            if (null != src.LogLevel)
            {
                logLevel = src.LogLevel;
            }
            return logLevel;
        }

        private SourceLevels getDefaultExceptionLogLevel()
        {
            //取得に失敗したらデフォルトはErrorとして扱う
            var logLevel = SourceLevels.Error;
            var src = Settings.Default;
            if (null != src.ExceptionLogLevel)
            {
                logLevel = src.ExceptionLogLevel;
            }
            return logLevel;
        }

        /// <summary>
        /// simple log のインスタンスを参照します。
        /// </summary>
        /// <value>The instance.</value>
        public static SimpleLog Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Locks on the shared instance so that concurrent calls add the console listener at most
        /// once.
        /// </summary>
        public void EnableConsole()
        {
            lock (_instance)
            {
                if (!TraceHandler.Listeners.Contains(_Console))
                {
                    TraceHandler.Listeners.Add(_Console);
                }
            }
        }

        public void DisableConsole()
        {
            lock (_instance)
            {
                TraceHandler.Listeners.Remove(_Console);
            }
        }

        public void Write(string format, params object[] args)
        {
            print(format, args);
        }

        public void Debug(string format, params object[] args)
        {
            print(SourceLevels.Verbose, format, args);
        }

        /// <summary>
        /// Unlike the other level methods, Info swallows every exception, so a bad format string or
        /// a failing listener never reaches the caller.
        /// </summary>
        public void Info(string format, params object[] args)
        {
            try
            {
                print(SourceLevels.Information, format, args);
            } catch(Exception)
            {

            }
        }

        public void Error(string format, params object[] args)
        {
            print(SourceLevels.Error, format, args);
        }

        /// <summary>
        /// The caller's file, line and member name are filled in by the compiler. The text is passed
        /// as an argument, so braces in it are written as they are.
        /// </summary>
        public void ErrorDetailed(string str, [CallerMemberName] string methodName = "", [CallerLineNumber] int lineNumber = -1, [CallerFilePath] string fileName = "")
        {
            print(SourceLevels.Error, "{0}", String.Format("{0}({1}) {2} {3}",fileName,lineNumber,methodName, str));
        }

        public void Write(Exception ex,
            [CallerMemberName] string methodName = "", [CallerLineNumber] int lineNumber = -1, [CallerFilePath] string fileName = "")
        {
            // Logged at ExceptionLogLevel, not at a fixed level; the built text is passed as an
            // argument, so braces in an exception message are written as they are.
            print(ExceptionLogLevel, "{0}", String.Format("{0}({1}) {2} {3}",
            fileName, lineNumber, methodName, toMessage(ex)));
        }

        public void Warn(string format, params object[] args)
        {
            print(SourceLevels.Warning, format, args);
        }

        /// <summary>
        /// Inner exception details are indented by four spaces under the outer ones; only one level
        /// of inner exception is shown.
        /// </summary>
        private string toMessage(Exception ex)
        {
            string format = string.Empty;
            if (null != ex.InnerException)
            {
                var inner = ex.InnerException;
                format = string.Format("\n    ({0}) {1}\n    {2}\n    {3}\n",
                    inner.GetType().FullName, inner.Message, inner.Source, inner.StackTrace);
            }

            return string.Format("\n({0}) {1}\n{2}\n{3}\n{4}",
                ex.GetType().FullName, ex.Message, ex.Source, ex.StackTrace, format);
        }

        /// <summary>
        /// ログレベルによる記録を行います。
        /// </summary>
        /// <param name="level"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        private void print(SourceLevels level, string format, params object[] args)
        {

            // Each SourceLevels value holds the bits of the less verbose ones (Error within Warning
            // within Information within Verbose; All holds every bit). A message is skipped when
            // the switch level lacks any of its bits, or when its level is Off. The lookup below
            // throws for levels that have no entry in level_string_dic.
            if (SourceLevels.Off == level || (TraceHandler.Switch.Level & level) != level)
            {
                return;
            }

            // Produces for example " [WARN] " followed by the caller's format; the arguments are
            // applied later, in the overload below.
            string buff = string.Format("{0}[{1}]{0}{2}", SEPARATOR, level_string_dic[level], format);
            print(buff, args);
        }

        /// <summary>
        /// 標準出力
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        private void print(string format, params object[] args)
        {
            string dt = DateTimeUtil.Now.ToString(DateTimeFormat.LogDateTimeFormat);
            StringBuilder sb = new StringBuilder();
            sb.Append(dt).Append(SEPARATOR).AppendFormat(format, args);
            string buffer = sb.ToString();

            // Writes directly to each listener; the TraceSource filter is not applied here, so
            // Write(string, ...) always logs.
            foreach (var v in TraceHandler.Listeners)
            {
                ((TraceListener)v).WriteLine(buffer);
            }
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        private static volatile SimpleLog _instance = new SimpleLog();

        /// <summary>
        /// ログレベル、
        /// 例外メッセージを記録するためのログレベル
        /// </summary>
        public SourceLevels ExceptionLogLevel { get; set; }
    }
}
