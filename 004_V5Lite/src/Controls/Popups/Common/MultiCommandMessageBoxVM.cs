/*
 * View model for a message box with up to five buttons, OK, CANCEL and COMMAND1 to COMMAND3,
 * selected by a flag value. Each button's visibility comes from a bitwise test on VisibleButtons,
 * and that same visibility is the can-execute source of the button's command. Pressing a button
 * raises Closed first and then that button's own event. The labels start as the OK and Cancel
 * resources and empty command texts, and can be replaced through their public properties.
 */
using Reactive.Bindings;
using System;
using System.Reactive.Linq;

namespace V5Lite.Controls.Popups.Common
{
    /// <summary>
    /// MultiCommandMessageBoxウィンドウのViewModel
    /// </summary>
    public class MultiCommandMessageBoxVM : BindableBase
    {
        /// <summary>
        /// 表示するボタン情報プロパティ
        /// </summary>
        public ReactiveProperty<MultiCommandMessageBoxButtons> VisibleButtons { get; private set; }
        /// <summary>
        /// OKボタン表示有無プロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> OkButtonIsVisible { get; private set; }
        /// <summary>
        /// CANCELボタン表示有無プロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> CancelButtonIsVisible { get; private set; }
        /// <summary>
        /// COMMAND1ボタン表示有無プロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> Command1ButtonIsVisible { get; private set; }
        /// <summary>
        /// COMMAND2ボタン表示有無プロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> Command2ButtonIsVisible { get; private set; }
        /// <summary>
        /// COMMAND3ボタン表示有無プロパティ
        /// </summary>
        public ReadOnlyReactiveProperty<bool> Command3ButtonIsVisible { get; private set; }
        /// <summary>
        /// メッセージボックスに表示する第2メッセージの表示・非表示プロパティ
        /// </summary>
        public ReactiveProperty<bool> Message2Visible { get; private set; }
        /// <summary>
        /// メッセージボックスタイトルプロパティ
        /// </summary>
        public ReactiveProperty<string> Title { get; private set; }
        /// <summary>
        /// メッセージプロパティ
        /// </summary>
        public ReactiveProperty<string> Message { get; private set; }
        /// <summary>
        /// メッセージボックスに表示する第2メッセージプロパティ
        /// </summary>
        public ReactiveProperty<string> Message2 { get; private set; }
        /// <summary>
        /// OKボタンのラベルプロパティ
        /// </summary>
        public ReactiveProperty<string> OkButtonLabel { get; private set; }
        /// <summary>
        /// CANCELボタンのラベルプロパティ
        /// </summary>
        public ReactiveProperty<string> CancelButtonLabel { get; private set; }
        /// <summary>
        /// COMMAND1ボタンのラベルプロパティ
        /// </summary>
        public ReactiveProperty<string> Command1ButtonLabel { get; private set; }
        /// <summary>
        /// COMMAND2ボタンのラベルプロパティ
        /// </summary>
        public ReactiveProperty<string> Command2ButtonLabel { get; private set; }
        /// <summary>
        /// COMMAND3ボタンのラベルプロパティ
        /// </summary>
        public ReactiveProperty<string> Command3ButtonLabel { get; private set; }
        /// <summary>
        /// OKボタンが押されたときのイベント
        /// </summary>
        public event Action OkClicked;
        /// <summary>
        /// CANCELボタンが押されたときのイベント
        /// </summary>
        public event Action CancelClicked;
        /// <summary>
        /// COMMAND1ボタンが押されたときのイベント
        /// </summary>
        public event Action Command1Clicked;
        /// <summary>
        /// COMMAND2ボタンが押されたときのイベント
        /// </summary>
        public event Action Command2Clicked;
        /// <summary>
        /// COMMAND3ボタンが押されたときのイベント
        /// </summary>
        public event Action Command3Clicked;
        /// <summary>
        /// ウインドウが閉じられたときのイベント
        /// </summary>
        public event Action Closed;
        /// <summary>
        /// OKボタン押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand OkButtonCommand { get; private set; }
        /// <summary>
        /// CANCELボタン押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand CancelButtonCommand { get; private set; }
        /// <summary>
        /// COMMAND1ボタン押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand Command1ButtonCommand { get; private set; }
        /// <summary>
        /// COMMAND2ボタン押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand Command2ButtonCommand { get; private set; }
        /// <summary>
        /// COMMAND3ボタン押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand Command3ButtonCommand { get; private set; }


        /// <summary>
        /// Chains to the three-argument constructor first, so every other property already exists
        /// when the second message is applied. With a null or empty message2, Message2 stays
        /// unassigned (null) and Message2Visible stays false.
        /// </summary>
        public MultiCommandMessageBoxVM(string message, string message2, string title, MultiCommandMessageBoxButtons buttons) :
            this(message, title, buttons) 
        {
            if(!string.IsNullOrEmpty(message2))
            {
                Message2 = new ReactiveProperty<string>(message2, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
                // Visibility is switched on only together with a non-empty second message.
                Message2Visible.Value = true;
            }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="title">メッセージボックスのタイトル</param>
        /// <param name="buttons">表示するボタン</param>
        public MultiCommandMessageBoxVM(string message,
                                        string title,
                                        MultiCommandMessageBoxButtons buttons)
        {
            // DistinctUntilChanged suppresses notifications when the same value is set again.
            // RaiseLatestValueOnSubscribe hands new subscribers the current value immediately,
            // which lets the Select projections below start from the initial buttons value.
            Message = new ReactiveProperty<string>(message, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Title = new ReactiveProperty<string>(title, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            VisibleButtons = new ReactiveProperty<MultiCommandMessageBoxButtons>(buttons, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // For example, with buttons = OK | CANCEL, the OK test (vb & OK) != 0 is true, and so
            // is the CANCEL test. A zero flag value makes every test false and shows no button.
            // The initial false is replaced at once because VisibleButtons replays its value on
            // subscribe, and a later change to VisibleButtons.Value updates all five visibilities.
            OkButtonIsVisible = VisibleButtons.Select(vb =>
                                        (vb & MultiCommandMessageBoxButtons.OK) != 0)
                                              .ToReadOnlyReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                              ;
            CancelButtonIsVisible = VisibleButtons.Select(vb =>
                                            (vb & MultiCommandMessageBoxButtons.CANCEL) != 0)
                                                  .ToReadOnlyReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                  ;
            Command1ButtonIsVisible = VisibleButtons.Select(vb =>
                                            (vb & MultiCommandMessageBoxButtons.COMMAND1) != 0)
                                                  .ToReadOnlyReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                  ;
            Command2ButtonIsVisible = VisibleButtons.Select(vb =>
                                            (vb & MultiCommandMessageBoxButtons.COMMAND2) != 0)
                                                  .ToReadOnlyReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                  ;
            Command3ButtonIsVisible = VisibleButtons.Select(vb =>
                                            (vb & MultiCommandMessageBoxButtons.COMMAND3) != 0)
                                                  .ToReadOnlyReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                  ;
            // Hidden unless the four-argument constructor receives a non-empty second message.
            Message2Visible = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // OK and CANCEL get localized default labels. The three command labels start empty, so
            // a visible command button shows no text until its label is set.
            OkButtonLabel = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_OK, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            CancelButtonLabel = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_CANCEL, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Command1ButtonLabel = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Command2ButtonLabel = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Command3ButtonLabel = new ReactiveProperty<string>(string.Empty, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            // ToReactiveCommand makes each visibility stream the command's CanExecute, so a button
            // hidden by VisibleButtons is also disabled. Changing VisibleButtons later re-enables
            // or disables the matching commands.
            OkButtonCommand = OkButtonIsVisible.ToReactiveCommand();
            CancelButtonCommand = CancelButtonIsVisible.ToReactiveCommand();
            Command1ButtonCommand = Command1ButtonIsVisible.ToReactiveCommand();
            Command2ButtonCommand = Command2ButtonIsVisible.ToReactiveCommand();
            Command3ButtonCommand = Command3ButtonIsVisible.ToReactiveCommand();

            // Each command routes to a private handler that closes first and then notifies, so
            // every button follows the same order.
            OkButtonCommand.Subscribe(_ => OnOkButtonClicked());
            CancelButtonCommand.Subscribe(_ => OnCancelButtonClicked());
            Command1ButtonCommand.Subscribe(_ => Command1ButtonClicked());
            Command2ButtonCommand.Subscribe(_ => Command2ButtonClicked());
            Command3ButtonCommand.Subscribe(_ => Command3ButtonClicked());
        }
        /// <summary>
        /// ウインドウを閉じる
        /// </summary>
        protected void Close()
        {
            // No window is touched here; closing only raises Closed and leaves the actual work to
            // its handlers. It is protected so a derived view model can close without a button
            // press.
            RaiseClosed();
        }

        /// <summary>
        /// OKボタンが押された時の処理
        /// </summary>
        private void OnOkButtonClicked()
        {
            // Closed runs before OkClicked, so Closed handlers see the box closing before the OK
            // handler acts. An exception thrown by a Closed handler keeps OkClicked from firing.
            Close();
            // The null check is needed because invoking an event that has no subscribers throws a
            // NullReferenceException.
            if (OkClicked != null)
            {
                OkClicked();
            }
        }

        /// <summary>
        /// CANCELボタンが押された時の処理
        /// </summary>
        private void OnCancelButtonClicked()
        {
            // Same close-then-notify order as OK, with CancelClicked raised last.
            Close();
            if(CancelClicked != null)
            {
                CancelClicked();
            }
        }

        /// <summary>
        /// COMMAND1ボタンが押された時の処理
        /// </summary>
        private void Command1ButtonClicked()
        {
            // The three command handlers follow the same pattern, each raising only its own event
            // after Closed.
            Close();
            if (Command1Clicked != null)
            {
                Command1Clicked();
            }
        }
        
        /// <summary>
        /// COMMAND2ボタンが押された時の処理
        /// </summary>
        private void Command2ButtonClicked()
        {
            Close();
            if (Command2Clicked != null)
            {
                Command2Clicked();
            }
        }

        /// <summary>
        /// COMMAND3ボタンが押された時の処理
        /// </summary>
        private void Command3ButtonClicked()
        {
            Close();
            if (Command3Clicked != null)
            {
                Command3Clicked();
            }
        }

        /// <summary>
        /// ウインドウが閉じられた時の処理
        /// </summary>
        private void RaiseClosed()
        {
            // With no subscribers attached, Close has no effect at all.
            if (Closed != null)
            {
                Closed();
            }
        }


    }
}
