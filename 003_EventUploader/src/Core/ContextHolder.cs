/*
 * Keeps one process-wide holder of the command-line parameters and the current context.
 * CreateInitContext hands Parameters to a new ContextFactory and stores the result, so Parameters
 * must be assigned first.
 */
using EventUploader.Config;
using EventUploader.Utils;
using System.Collections.Generic;

namespace EventUploader.Core
{
    /// <summary>
    /// IContextインスタンスを内蔵するシングルトンクラス
    /// </summary>
    public class ContextHolder
    {
        /// <summary>
        /// IContextインスタンス
        /// </summary>
        public IContext Context { get; set; } = null;

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        public static ContextHolder Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// The static initializer creates the instance eagerly.
        /// </summary>
        private static ContextHolder instance = new ContextHolder();

        /// <summary>
        /// コマンドライン引数
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// コンストラクタ。このシングルトンは外部からインスタンス化できません。
        /// </summary>
        private ContextHolder()
        {
        }

        /// <summary>
        /// 初期コンテキストを生成します。
        /// </summary>
        public IContext CreateInitContext()
        {
            var factory = new ContextFactory();

            //コマンドライン引数をセット
            factory.Parameters = this.Parameters;

            // Each call replaces the stored context. If the factory throws, Context keeps its
            // previous value.
            this.Context = factory.CreateContext();
            return this.Context;
        }

    }

}
