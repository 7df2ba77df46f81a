using EventUploader.Config;
using EventUploader.Upload;

namespace EventUploader.Core
{
    /// <summary>
    /// IContextインターフェース実装クラス
    /// Holds the option values and the loaded configurations for a single run.
    /// </summary>
    public class ContextImpl : IContext
    {
        /// <summary>
        /// 読取りフォルダ。フォルダパス文字列
        /// </summary>
        public string EventPoolPath { get; set; }

        /// <summary>
        /// データ転送のリトライ回数
        /// </summary>
        public int SendRetryCount { get; set; }

        /// <summary>
        /// データ転送のリトライ間隔
        /// </summary>
        public int SendRetryInterval { get; set; }

        /// <summary>
        /// 送信正常終了後の処理タイプ
        /// </summary>
        public string ActionType { get; set; }

        /// <summary>
        /// エージェント生成設定の値
        /// </summary>
        public AgentConfig AgentConfig { get; set; }

        /// <summary>
        /// アップローダー独自の設定
        /// </summary>
        public UploaderConfig UploaderConfig { get; set; }
    }
}
