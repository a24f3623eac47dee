/*
 * Shows modal elements and message boxes one at a time in the shared PopupRoot host with a 150 ms
 * opacity fade. Each Show method wraps the element in a PopupContextImpl, pushes it onto the
 * children stack through showModal, and returns a context whose Close reaches closeModal through
 * that impl. Only the newest entry is displayed. Closing it fades the host out and, if older
 * entries remain, fades the next newest back in. fadeAnimationStory holds the storyboard running
 * at the moment, so a new fade can stop it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

using V5Lite.Controls.Popups.Common;

namespace V5Lite.Controls
{
    /// <summary>
    /// Popup表示のためのView。
    /// </summary>
    public partial class PopupView : UserControl
    {
        /// <summary>
        /// AnimationDelay is a const and is substituted at compile time, so this is 150 ms even
        /// though the const is declared after it.
        /// </summary>
        internal static TimeSpan AnimationDelayTime = new TimeSpan(0, 0, 0, 0, AnimationDelay);
        private const int AnimationDelay = 150; //Msec

        /// <summary>
        /// Every context returned by the Show methods is added here, and CloseAll delegates to it.
        /// </summary>
        private PopupGroup group = new PopupGroup();
        /// <summary>
        /// Open popups in opening order; the last entry is the one in PopupRoot and the others wait
        /// underneath it.
        /// </summary>
        private List<PopupContextImpl> children = new List<PopupContextImpl>();
        private Storyboard fadeAnimationStory;

        /// <summary>
        /// Popup内に表示するコンテントを保持したObject。
        /// </summary>
        private class PopupContextImpl
        {
            /// <summary>
            /// Popup内に表示するコンテント。
            /// </summary>
            public UIElement popup;
            /// <summary>
            /// Popup内に表示するコンテントの親。
            /// </summary>
            public PopupView owner;

            public PopupContextImpl(UIElement popup, PopupView owner)
            {
                this.popup = popup;
                this.owner = owner;
            }
            /// <summary>
            /// Calling this again after removal does nothing, because closeModal ignores entries
            /// that are no longer in children.
            /// </summary>
            public void Close()
            {
                owner.closeModal(this);
            }
        }

        /// <summary>
        /// PopupとしてPopupViewが保持すObjectを操作するためのコンテキスト情報。
        /// </summary>
        private class PopupContext : IPopupContext
        {
            /// <summary>
            /// Held weakly so the returned context does not keep the element alive; while the popup
            /// is open, the owner's children list keeps the impl reachable.
            /// </summary>
            private WeakReference<PopupContextImpl> weakImpl;
            /// <summary>
            /// Makes sure OnClosed is raised only the first time Close runs, even when both the
            /// VM's CloseAction and the caller close the same popup.
            /// </summary>
            public bool IsClosed;

            public event Action<IPopupContext> OnClosed;

            public PopupContext(PopupContextImpl impl)
            {
                this.weakImpl = new WeakReference<PopupContextImpl>(impl);
            }

            public void Close()
            {
                PopupContextImpl impl;
                // After an earlier close the impl may already be collected; the OnClosed step
                // below still runs if it has not run yet.
                if (weakImpl.TryGetTarget(out impl))
                {
                    impl.Close();
                }
                if (!IsClosed)
                {
                    IsClosed = true;
                    DispatchOnClosed();
                }
            }

            public void DispatchOnClosed()
            {
                if (OnClosed != null)
                {
                    OnClosed(this);
                }
            }
        }

        /// <summary>
        /// MessageBox表示時にPopupViewが保持すObjectを操作するためのコンテキスト情報。
        /// </summary>
        private class MessageBoxContext : PopupContext, IMessageBoxContext
        {
            MessageBoxVM vm;
            public event Action OnOkClick;
            public event Action OnCancelClick;

            public MessageBoxContext(PopupContextImpl impl, MessageBoxVM vm) : base(impl)
            {
                this.vm = vm;
                // These handlers only forward the click to this context's events; closing is left
                // to CloseAction or to a subscriber.
                vm.OkAction += vm_OkAction;
                vm.CancelAction += vm_CancelAction;
                // A close coming from the message box takes the same path as a close from the
                // caller, so the popup is removed and OnClosed is raised once.
                vm.CloseAction += base.Close;
            }


            void vm_OkAction()
            {
                if (OnOkClick != null)
                {
                    OnOkClick();
                }
            }
            void vm_CancelAction()
            {
                if (OnCancelClick != null)
                {
                    OnCancelClick();
                }
            }

            public string OkCommandLabel
            {
                set { vm.OkCommandLabel = value; }
                get { return vm.OkCommandLabel; }
            }
            public string CancelCommandLabel
            {
                set { vm.CancelCommandLabel = value; }
                get { return vm.CancelCommandLabel; }
            }
        }

        /// <summary>
        /// MessageBox表示時にPopupViewが保持すObjectを操作するためのコンテキスト情報２
        /// </summary>
        private class MessageBoxContext2 : PopupContext, IMessageBoxContext2
        {
            MessageBoxVM2 vm;
            public event Action<bool> OnOkClick;
            public event Action OnCancelClick;

            public MessageBoxContext2(PopupContextImpl impl, MessageBoxVM2 vm)
                : base(impl)
            {
                this.vm = vm;
                // Same wiring as MessageBoxContext, except OK carries the checkbox state from
                // MessageBoxVM2 through to OnOkClick.
                vm.OkAction += vm_OkAction;
                vm.CancelAction += vm_CancelAction;
                vm.CloseAction += base.Close;
            }

            void vm_OkAction(bool isChecked)
            {
                if (OnOkClick != null)
                {
                    OnOkClick(isChecked);
                }
            }
            void vm_CancelAction()
            {
                if (OnCancelClick != null)
                {
                    OnCancelClick();
                }
            }

            public string OkCommandLabel
            {
                set { vm.OkCommandLabel = value; }
                get { return vm.OkCommandLabel; }
            }
            public string CancelCommandLabel
            {
                set { vm.CancelCommandLabel = value; }
                get { return vm.CancelCommandLabel; }                
            }
        }

        /// <summary>
        /// Popupのコンストラクタ
        /// </summary>
        public PopupView()
        {
            InitializeComponent();
            // PopupRoot becomes the control's whole content; after this, only its Content,
            // Visibility and Opacity change as popups open and close.
            this.Content = PopupRoot;
        }

        /// <summary>
        /// 第一引数で渡した要素をpupup内に表示する。
        /// </summary>
        /// <param name="element">popup内に表示する要素</param>
        /// <returns>popup内に表示した要素へのヒンジが入ったコンテキスト情報</returns>
        public IPopupContext ShowModal(UIElement element)
        {
            var impl = new PopupContextImpl(element, this);
            var context = new PopupContext(impl);
            showModal(impl);
            group.Add(context);
            return context;
        }

        /// <summary>
        /// 第一引数で渡したテキストをpupup内に表示する。
        /// </summary>
        /// <param name="message">表示するテキスト。</param>
        /// <param name="title">popup内に表示する要素のタイトル。</param>
        /// <param name="buttons">popup内に表示する要素の下部メニューボタン。</param>
        /// <returns>popup内に表示した要素へのヒンジが入ったコンテキスト情報</returns>
        public IMessageBoxContext ShowMessage(string message, string title = null, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // The message box gets its own VM, and the context subscribes to that VM so button
            // clicks and closes reach the caller.
            var vm = new MessageBoxVM(message, title, buttons);
            var msgBox = new V5Lite.Controls.Popups.Common.MessageBox(vm);
            var impl = new PopupContextImpl(msgBox, this);
            var context = new MessageBoxContext(impl, vm);
            showModal(impl);
            group.Add(context);
            return context;
        }

        /// <summary>
        /// 第一引数で渡したテキストをpupup内に表示する。
        /// </summary>
        /// <param name="message">表示するテキスト。</param>
        /// <param name="title">popup内に表示する要素のタイトル。</param>
        /// <param name="buttons">popup内に表示する要素の下部メニューボタン。</param>
        /// <param name="isVisible">チェックボックスの表示・非表示</param>
        /// <param name="checkDefault">チェックボックスのデフォルト値</param>
        /// <param name="optionCheckLabel">チェックボックスの横に表示するメッセージ</param>
        /// <returns>popup内に表示した要素へのヒンジが入ったコンテキスト情報</returns>
        public IMessageBoxContext2 ShowMessage2(string message, string title, MessageBoxButtons buttons, bool isVisible, bool checkDefault, string optionCheckLabel)
        {
            // isVisible, checkDefault and optionCheckLabel go only to the VM; the checked state
            // comes back through OnOkClick.
            var vm = new MessageBoxVM2(message, title, buttons, isVisible, checkDefault, optionCheckLabel);
            var msgBox = new V5Lite.Controls.Popups.Common.MessageBox(vm);
            var impl = new PopupContextImpl(msgBox, this);
            var context = new MessageBoxContext2(impl, vm);
            showModal(impl);
            group.Add(context);
            return context;
        }


        /// <summary>
        /// Poup内に表示されているコンテンツをすべて閉じる。
        /// </summary>
        /// <param name="forceStopAnimation">強制停止フラグ（trueのときコンテンツを即座に非表示にする）</param>
        public void CloseAll(bool forceStopAnimation = false)
        {
            // Without the flag, any fade already started plays out normally.
            group.Close();
            // With the flag, the running storyboard is stopped and the host is emptied and
            // collapsed at once instead of after the fade-out.
            if (forceStopAnimation)
            {
                StopFadeAnimation();
                PopupRoot.Visibility = Visibility.Collapsed;
                PopupRoot.Content = null;
            }
        }

        /// <summary>
        /// Popup内にコンテンツを表示する。
        /// </summary>
        /// <param name="context">表示するコンテンツを保持したオブジェクト</param>
        private void showModal(PopupContextImpl context)
        {
            var element = context.popup;
            // Showing an entry that is already on the stack does nothing, so there is no duplicate
            // entry and no second fade-in.
            if (!children.Contains(context))
            {
                children.Add(context);
                // Stopping first drops the previous storyboard, including a fade-out still in
                // progress, before the new element replaces PopupRoot.Content.
                StopFadeAnimation();
                SetupFadeAnimation(element);
            }
        }

        /// <summary>
        /// Popup内からコンテンツ削除する。
        /// </summary>
        /// <param name="context">削除するコンテンツを保持したオブジェクト</param>
        private void closeModal(PopupContextImpl context)
        {
            if (children.Contains(context))
            {
                // Only the newest entry is on screen, so only its removal needs an animation;
                // removing an older entry just drops it from the stack.
                bool isLastChild = children.Last() == context;
                children.Remove(context);
                if (isLastChild)
                {
                    // Example: with children [A, B] and B closed, B fades from 1 to 0, PopupRoot
                    // is collapsed and cleared, then this action finds A left and fades it in.
                    // Closing A while B is shown removes A with no animation.
                    SetupFadeAnimation(null, () => {
                        if (children.Count() > 0)
                        {
                            StopFadeAnimation();
                            SetupFadeAnimation(children.Last().popup);
                        }
                    });
                }
            }
        }

        private void PopupArea_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 内部でイベントを抑止しているだけなので処理は書かない
        }

        private void PopupArea_TouchDown(object sender, TouchEventArgs e)
        {
            // 内部でイベントを抑止しているだけなので処理は書かない
        }

        internal Storyboard SetupFadeAnimation(UIElement element, Action completedAction = null)
        {
            // A non-null element fades PopupRoot in from 0 to 1, and null fades it out from 1 to
            // 0. HoldEnd keeps the final opacity once the 150 ms are over.
            var animation = new DoubleAnimation()
            {
                From = element != null ? 0 : 1,
                To = element != null ? 1 : 0,
                Duration = AnimationDelayTime,
                FillBehavior = FillBehavior.HoldEnd,
            };
            Storyboard.SetTarget(animation, PopupRoot);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));

            fadeAnimationStory = new Storyboard();
            fadeAnimationStory.Children.Add(animation);
            if (element != null)
            {
                PopupRoot.Visibility = Visibility.Visible;
                // Content is swapped before the fade starts, so the new element itself fades in.
                PopupRoot.Content = element;
                fadeAnimationStory.Completed += (s, e) => {
                    // After the fade-in, a focus move in the Down direction is requested, starting
                    // from the shown element.
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                };
            }
            else
            {
                fadeAnimationStory.Completed += (s, e) => {
                    // Collapsing and clearing wait for the fade-out to finish, so the old content
                    // stays visible while it fades.
                    PopupRoot.Visibility = Visibility.Collapsed;
                    PopupRoot.Content = null;
                };
            }
            // This is subscribed after the element handlers, so it runs after them; after a
            // fade-out, PopupRoot is already collapsed and emptied when completedAction runs.
            if (completedAction != null)
            {
                fadeAnimationStory.Completed += (s, e) =>
                {
                    completedAction();
                };
            }
            // Beginning the storyboard as controllable is what lets StopFadeAnimation call
            // Stop(this) on it later.
            fadeAnimationStory.Begin(this, true);

            return fadeAnimationStory;
        }

        private void StopFadeAnimation()
        {
            // Stop removes the storyboard's effect on PopupRoot.Opacity. Clearing the field makes
            // a second call do nothing.
            if (fadeAnimationStory != null)
            {
                fadeAnimationStory.Stop(this);
                fadeAnimationStory = null;
            }
        }
    }
}
