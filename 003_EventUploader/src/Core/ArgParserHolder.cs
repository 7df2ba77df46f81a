/*
 * Builds the map from lower-cased option name to validator once per process, for ArgParser.Parse
 * to read; the validators are shared, so an exit code one of them sets stays on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EventUploader.Core
{
    public class ArgParserHolder
    {
        private static ArgParserHolder instance = new ArgParserHolder();
        public static ArgParserHolder Instance { get { return instance; } }
        public Dictionary<string, ArgParserBase> ValidatorMap { get; protected set; }
        private ArgParserHolder()
        {
            initValidatorMap();
        }

        /// <summary>
        /// バリデーターマップを初期化します。
        /// </summary>
        private void initValidatorMap()
        {
            var validatedList = new List<ArgParserBase> {
                new ArgParserOfConfigPath(),
                new ArgParserOfPoolPath(),
                new ArgParserOfRCount(),
                new ArgParserOfRSeconds(),
                new ArgParserOfType(),
                new ArgParserOfInfo(),
                new ArgParserOfMessageHide(),
                new ArgParserOfStaging()
            };

            // ToDictionary throws when two validator names differ only in case, which would fail
            // the type initializer.
            ValidatorMap = validatedList.ToDictionary((v) => v.ParameterName.ToLower());
        }
    }
}
