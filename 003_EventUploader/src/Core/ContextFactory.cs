/*
 * Builds the shared context from the command-line dictionary. Each setting comes from its
 * parameter when present and otherwise from the application settings, and every chosen value is
 * logged. It then loads the agent config, whose failures end the call, and the uploader config,
 * whose absence or load failure still lets processing continue. Parameters must be set before
 * CreateContext runs.
 */
using EventUploader.Config;
using EventUploader.Const;
using EventUploader.Utils;
using System;
using System.Collections.Generic;

namespace EventUploader.Core
{
    /// <summary>
    /// IContext生成器クラス
    /// </summary>
    public class ContextFactory
    {
        /// <summary>
        /// コマンドライン引数
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// IContextを生成します。
        /// </summary>
        /// <returns>IContextインスタンス</returns>
        public IContext CreateContext()
        {
            // --poolpath is read without a ContainsKey check, so Parameters must contain it; a
            // missing key throws KeyNotFoundException before any config is loaded.
            ContextImpl ret = new ContextImpl();

            var defaults = global::EventUploader.Properties.Settings.Default;

            //【起動パラメータ】--poolpath パラメータ
            ret.EventPoolPath = System.Convert.ToString(this.Parameters[CommandLineConst.POOLPATH]);
            SimpleLog.Instance.Info("イベントプールフォルダのパス: {0}", ret.EventPoolPath);

            //【起動パラメータ】--rcount パラメータ
            if (this.Parameters.ContainsKey(CommandLineConst.RCOUNT))
            {
                // Convert.ToInt32 turns "3" into 3. A non-numeric value throws FormatException,
                // which is not caught here.
                ret.SendRetryCount = System.Convert.ToInt32(this.Parameters[CommandLineConst.RCOUNT]);
            }
            else
            {
                ret.SendRetryCount = defaults.DefaultRCount;
            }
            SimpleLog.Instance.Info("リトライ回数: {0}", ret.SendRetryCount);

            //【起動パラメータ】--rseconds パラメータ
            if (this.Parameters.ContainsKey(CommandLineConst.RSECONDS))
            {
                ret.SendRetryInterval = System.Convert.ToInt32(this.Parameters[CommandLineConst.RSECONDS]);
            }
            else
            {
                ret.SendRetryInterval = defaults.DefaultRSeconds;
            }
            SimpleLog.Instance.Info("リトライ間隔: {0}", ret.SendRetryInterval);

            //【起動パラメータ】--type パラメータ
            if (this.Parameters.ContainsKey(CommandLineConst.TYPE))
            {
                // The value is not checked against TYPE_DEL, TYPE_REN or TYPE_NONE here.
                ret.ActionType = System.Convert.ToString(this.Parameters[CommandLineConst.TYPE]);
            }
            else
            {
                ret.ActionType = defaults.DefaultType;
            }
            SimpleLog.Instance.Info("送信済み処理タイプ: {0}", ret.ActionType);

            //【起動パラメータ】--configpath パラメータ
            //エージェント生成設定ファイルのパスを決定する。
            string agentconfigPath = defaults.DefaultConfigPath;
            if (this.Parameters.ContainsKey(CommandLineConst.CONFIGPATH))
            {
                agentconfigPath = System.Convert.ToString(this.Parameters[CommandLineConst.CONFIGPATH]);
            }
            // The next load has no try, so a ConfigFileException from AgentConfig.Load ends
            // CreateContext, unlike the uploader config below.
            SimpleLog.Instance.Info("エージェント生成設定ファイルパス: {0}", agentconfigPath);

            //エージェント生成設定ファイルを読み取り。
            ret.AgentConfig = AgentConfig.Load(agentconfigPath);
            SimpleLog.Instance.Debug("エージェント生成設定ファイル内容: {0}", ret.AgentConfig.ToString());

            //【起動パラメータ】uploaderConfigPath パラメータ
            //アップローダ独自設定ファイルのパスを決定する。
            string uploaderConfigPath = defaults.DefaultUploaderConfigPath;
            // This key has no leading dashes, unlike the CommandLineConst options.
            if (this.Parameters.ContainsKey(TestingConst.UPLOADERCONFIGPATH))
            {
                uploaderConfigPath = System.Convert.ToString(this.Parameters[TestingConst.UPLOADERCONFIGPATH]);
            }
            SimpleLog.Instance.Info("アップローダー独自設定ファイルパス: {0}", uploaderConfigPath);

            //アップローダー独自設定ファイルのロード
            if (System.IO.File.Exists(uploaderConfigPath))
            {
                // On any load failure the error is only logged, and ret.UploaderConfig is left
                // unassigned.
                try
                {
                    SimpleLog.Instance.Info("アップローダー独自設定ファイルをロードします。");
                    ret.UploaderConfig = UploaderConfig.Load(uploaderConfigPath);
                }
                catch (Exception e)
                {
                    SimpleLog.Instance.Write(e);
                    SimpleLog.Instance.Warn("アップローダー独自設定ファイルのロードに失敗しました。");
                    SimpleLog.Instance.Warn("アップローダー独自設定ファイルはロードせずに処理を継続します。");
                }
            }
            else
            {
                // Setting Filename to the chosen path lets a later parameterless Save write there.
                // IotHubHost and Sas start empty.
                ret.UploaderConfig = new UploaderConfig { Filename = uploaderConfigPath };
                SimpleLog.Instance.Info("アップローダー独自設定ファイルが存在しないため、ロードをスキップします。");
            }

            return ret;
        }
    }
}
