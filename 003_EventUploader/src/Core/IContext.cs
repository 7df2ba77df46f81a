using EventUploader.Config;
using EventUploader.Upload;

namespace EventUploader.Core
{
    /// <summary>
    /// サービスの共有コンテキストオブジェクト
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// 読取りフォルダ
        /// </summary>
        string EventPoolPath { get; }

        /// <summary>
        /// データ転送のリトライ回数
        /// </summary>
        int SendRetryCount { get; }

        /// <summary>
        /// データ転送のリトライ間隔
        /// </summary>
        int SendRetryInterval { get; }

        /// <summary>
        /// 送信正常終了後の処理タイプ
        /// </summary>
        string ActionType { get; }

        /// <summary>
        /// エージェント生成設定の値
        /// </summary>
        AgentConfig AgentConfig { get; }

        /// <summary>
        /// アップローダー独自の設定
        /// </summary>
        UploaderConfig UploaderConfig { get; }

    }
}
