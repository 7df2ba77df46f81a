/*
 * Defines one validator per command-line option. Validate runs the syntax check, then the
 * existence check, and stops at the first failure. A failing subclass stores its own exit code in
 * ExitCode before returning false, and ArgParser.Parse then throws with that code. Number options
 * accept non-negative Int32 text, the type option accepts a fixed set of words, and the path
 * options need an existing directory or file. Three flag options take no value at all.
 */
using System;
using System.IO;
using System.Collections.Generic;
using EventUploader.Const;
namespace EventUploader.Core
{

    public class ArgParserBase
    {
        /// <summary>
        /// 終了コードを保有する取得/設定するプロパティです。
        /// </summary>
        public EExitCode ExitCode;

        /// <summary>
        /// プロパティ名を取得/設定するプロパティです。
        /// </summary>
        public string ParameterName
        {
            get;
            protected set;
        }

        /// <summary>
        /// 単体プロパティの場合 true 
        /// </summary>
        public bool IsSingleParameter
        {
            get;
            protected set;
        }

        /// <summary>
        /// 指定したプロパティ名を登録します。
        /// </summary>
        /// <param name="parameterName">Parameter name.</param>
        protected ArgParserBase(string parameterName)
        {
            ParameterName = parameterName;
            // Value options are the default; flag subclasses set this to true in their
            // constructors, so Parse reads no following element for them.
            IsSingleParameter = false;
        }

        public virtual bool IsMatch(string parameterName)
        {
            // Compares ignoring case, so a name that differs only in case still matches.
            return string.Compare(ParameterName, parameterName, true) == 0;
        }

        public virtual bool Validate(string arg)
        {

            // Both base checks return true, so a subclass that overrides only one of them is
            // judged by that one alone.
            if (!ValidateParse(arg))
            {
                return false;
            }

            if (!ValidateExists(arg))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// パラメータの構文を解析します。
        /// </summary>
        /// <returns>The exists.</returns>
        /// <param name="arg">Argument.</param>
        protected virtual bool ValidateParse(string arg)
        {
            return true;
        }

        /// <summary>
        /// パラメータの存在チェックを行います。
        /// </summary>
        /// <returns>The exists.</returns>
        /// <param name="arg">Argument.</param>
        protected virtual bool ValidateExists(string arg)
        {
            return true;
        }
    }

    /// <summary>
    /// --rcount オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfRCount : ArgParserBase
    {
        public ArgParserOfRCount() : base(CommandLineConst.RCOUNT)
        {

        }

        protected override bool ValidateParse(string arg)
        {
            int value = 0;
            try
            {
                // Convert.ToInt32 accepts an optional sign and surrounding white space. An empty
                // string, as when the option is given last, throws FormatException. Text beyond
                // Int32 range, such as 3000000000, throws OverflowException. Both give CD_16.
                value = Convert.ToInt32(arg);
            }
            catch (FormatException)
            {
                ExitCode = EExitCode.CD_16;
                return false;
            }
            catch (OverflowException)
            {
                ExitCode = EExitCode.CD_16;
                return false;
            }

            // A negative number such as -1 parses but is rejected here with the same code.
            if (value < 0 || value > int.MaxValue)
            {
                ExitCode = EExitCode.CD_16;
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// --rseconds オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfRSeconds : ArgParserBase
    {
        public ArgParserOfRSeconds() : base(CommandLineConst.RSECONDS)
        {

        }
        protected override bool ValidateParse(string arg)
        {
            int value = 0;
            try
            {
                // Same parsing rules as the retry count, reported with CD_17 instead of CD_16.
                value = Convert.ToInt32(arg);
            }
            catch (FormatException)
            {
                ExitCode = EExitCode.CD_17;
                return false;
            }
            catch (OverflowException)
            {
                ExitCode = EExitCode.CD_17;
                return false;
            }

            if (value < 0 || value > int.MaxValue)
            {
                ExitCode = EExitCode.CD_17;
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// --type オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfType : ArgParserBase
    {
        /// <summary>
        /// The default comparer is case-sensitive, so only an exact match of one of these three
        /// constants passes.
        /// </summary>
        private static readonly HashSet<string> TYPE_LIST = new HashSet<string> {
            CommandLineConst.TYPE_DEL, CommandLineConst.TYPE_REN, CommandLineConst.TYPE_NONE
        };

        public ArgParserOfType() : base(CommandLineConst.TYPE)
        {

        }

        protected override bool ValidateParse(string arg)
        {
            if (TYPE_LIST.Contains(arg))
            {
                return true;
            }

            ExitCode = EExitCode.CD_18;
            return false;
        }
    }

    /// <summary>
    /// --poolpath オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfPoolPath : ArgParserBase
    {
        public ArgParserOfPoolPath() : base(CommandLineConst.POOLPATH)
        {

        }

        protected override bool ValidateExists(string arg)
        {
            // Directory.Exists returns false for a file path, an empty path, or a path the caller
            // cannot access, all reported as CD_19.
            if (Directory.Exists(arg)) { return true; }
            ExitCode = EExitCode.CD_19;
            return false;
        }
    }

    /// <summary>
    /// --configpath オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfConfigPath : ArgParserBase
    {
        public ArgParserOfConfigPath() : base(CommandLineConst.CONFIGPATH)
        {

        }

        protected override bool ValidateExists(string arg)
        {
            // File.Exists returns false for a directory, so a directory path gives CD_20.
            if (File.Exists(arg)) { return true; }
            ExitCode = EExitCode.CD_20;
            return false;
        }
    }

    /// <summary>
    /// --info オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfInfo : ArgParserBase
    {
        public ArgParserOfInfo() : base(CommandLineConst.INFO)
        {
            // Marked as a flag, so Parse stores it with an empty value and reads the next element
            // as a name.
            IsSingleParameter = true;
        }
    }

    /// <summary>
    /// --messagehide オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfMessageHide : ArgParserBase
    {
        public ArgParserOfMessageHide() : base(CommandLineConst.MESSAGEHIDE)
        {
            IsSingleParameter = true;
        }
    }

    /// <summary>
    /// --staging オプションのバリデーターです。
    /// </summary>
    public class ArgParserOfStaging : ArgParserBase
    {
        public ArgParserOfStaging() : base(CommandLineConst.STAGING)
        {
            IsSingleParameter = true;
        }
    }
}
