using System.IO;
using EventUploader.Utils;

namespace EventUploader.Upload
{
    /// <summary>
    /// DEL: 送信完了ファイルをイベントプールから削除します。
    /// </summary>
    public class PostActionOfDel : IPostAction
    {
        /// <summary>
        /// 送信成功ファイルのフルパス
        /// </summary>
        public string SentFilePath { private get; set; }

        /// <summary>
        /// 後処理実施
        /// </summary>
        public void DoAction()
        {
            File.Delete(SentFilePath);
            SimpleLog.Instance.Info("送信済みファイル[{0}]を削除しました。", SentFilePath);
        }
    }

    /// <summary>
    /// REN: 送信完了ファイルの拡張子に".sent"を付けます。
    /// </summary>
    public class PostActionOfRen : IPostAction
    {
        /// <summary>
        /// 送信成功ファイルのフルパス
        /// </summary>
        public string SentFilePath { private get; set; }

        /// <summary>
        /// 後処理実施
        /// </summary>
        public void DoAction()
        {
            File.Move(SentFilePath, SentFilePath + ".sent");
            SimpleLog.Instance.Info("送信済みファイル[{0}]の名前を変更しました。", SentFilePath);
        }
    }

    /// <summary>
    /// NONE: 送信成功ファイルをそのままにします。
    /// </summary>
    public class PostActionOfNone : IPostAction
    {
        /// <summary>
        /// 送信成功ファイルのフルパス
        /// </summary>
        public string SentFilePath { private get; set; }

        /// <summary>
        /// 後処理実施
        /// </summary>
        public void DoAction()
        {
        }
    }
}
