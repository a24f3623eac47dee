using System;
using V5Lite.Controls.Popups;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// メッセージボックスに表示するボタンの種類
    /// </summary>
    [Flags]
    public enum MultiCommandMessageBoxButtons
    {
        /// <summary>
        /// ボタンなし
        /// </summary>
        NONE = 0,
        /// <summary>
        /// ボタン付き：OK
        /// </summary>
        OK = 1 << 0,
        /// <summary>
        /// ボタン付き：キャンセル
        /// </summary>
        CANCEL = 1 << 1,
        /// <summary>
        /// ボタン付き：コマンド1
        /// </summary>
        COMMAND1 = 1 << 2,
        /// <summary>
        /// ボタン付き：コマンド2
        /// </summary>
        COMMAND2 = 1 << 3,
        /// <summary>
        /// ボタン付き：コマンド3
        /// </summary>
        COMMAND3 = 1 << 4,
    }
}

namespace V5Lite.Controls
{
    /// <summary>
    /// Popups.MultiCommandMessageBox の DataContextとして設定可能なインターフェース
    /// </summary>
    public interface IMultiCommandMessageBoxContext : IPopupContext
    {
        /// <summary>
        /// OK用のラベル
        /// </summary>
        string OkLabel { get; set; }
        /// <summary>
        /// キャンセル用のラベル
        /// </summary>
        string CancelLabel { get; set; }
        /// <summary>
        /// コマンド1用のラベル
        /// </summary>
        string Command1Label { get; set; }
        /// <summary>
        /// コマンド2用のラベル
        /// </summary>
        string Command2Label { get; set; }
        /// <summary>
        /// コマンド3用のラベル
        /// </summary>
        string Command3Label { get; set; }

        /// <summary>
        /// OKボタンを押した時のアクション
        /// </summary>
        event System.Action OkClicked;
        /// <summary>
        /// キャンセルボタンを押したのときのアクション
        /// </summary>
        event System.Action CancelClicked;
        /// <summary>
        /// コマンド1ボタンを押したのときのアクション
        /// </summary>
        event System.Action Command1Clicked;
        /// <summary>
        /// コマンド2ボタンを押したのときのアクション
        /// </summary>
        event System.Action Command2Clicked;
        /// <summary>
        /// コマンド3ボタンを押したのときのアクション
        /// </summary>
        event System.Action Command3Clicked;
    }
}
