/*
 * Turns the command-line array into a map of recognised options by looking each name up in the
 * shared validator map from ArgParserHolder. Flags map to an empty string. Value options take the
 * next element. A value that fails its validator stops parsing with a CommandLineException
 * carrying that validator's exit code.
 */
using System;
using System.Collections.Generic;


using EventUploader.Exceptions;

namespace EventUploader.Core
{
    /// <summary>
    /// ArgParser クラスは引数を解析します。
    /// </summary>
    public class ArgParser
    {
        /// <summary>
        /// 引数を解析し、 dictionary を返します。
        /// </summary>
        /// <returns>The parse.</returns>
        /// <param name="args">Arguments.</param>
        public static Dictionary<string, object> Parse(string[] args)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            var validatorMap = ArgParserHolder.Instance.ValidatorMap;
            int length = args.Length;
            for (int i = 0; i < length; i++)
            {
                // Names match case-insensitively, but the key added keeps the given spelling
                // without surrounding double quotes; unknown elements, including stray values, are
                // skipped.
                var paramName = args[i].Trim(new[] { '"' });
                if (!validatorMap.ContainsKey(paramName.ToLower()))
                {
                    continue;
                }

                var parser = validatorMap[paramName.ToLower()];

                if (parser.IsSingleParameter)
                {
                    dic.Add(paramName, string.Empty);
                    continue;
                }

                //次の要素を引数の値と想定してカウンタを1進める
                i++;
                string value = string.Empty;
                // A value option given last is validated with an empty value, and the next element
                // is taken as the value even when it is an option name.
                if (i < length)
                {
                    value = args[i].Trim(new[] { '"' });
                }

                if (!parser.Validate(value))
                {
                    throw new CommandLineException(parser.ExitCode);
                }

                // A repeated option makes Add throw ArgumentException.
                dic.Add(paramName, value);
            }

            return dic;
        }
    }
}
