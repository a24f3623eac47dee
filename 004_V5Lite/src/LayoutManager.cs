/*
 * Keeps the current layout (video only, chat only, or both) and three toolbar buttons in step with
 * it. Each button VM asks ChangeLayout for a new layout. ChangeLayout stores it, runs
 * ChangeLayoutCommand to apply it on screen, and calls Update on each registered button VM so its
 * on state and availability follow. Button VMs passed to the Set methods are updated with the
 * current layout at once. ChangeLayoutMode hands the flat or active-speaker choice to the library.
 */
using System.Windows.Input;
using libv5liteWrapper;
using vrms5cli;

namespace V5Lite
{
    /// <summary>
    /// 映像とチャットの表示レイアウトを管理する
    /// </summary>
    public class LayoutManager
    {
        public enum Layout
        {
            VideoOnly,
            ChatOnly,
            VideoAndChat,
        }

        private ChangeVideoLayoutCommandVM changeLayoutCommandVM;
        private ChangeVideoOnOffCommandVM changeVideoOnOffCommandVM;
        private ChangeChatOnOffCommandVM changeChatOnOffCommandVM;

        /// <summary>
        /// 現在のレイアウト
        /// </summary>
        public Layout isLayout { get; private set; } = Layout.VideoOnly;

        /// <summary>
        /// レイアウトを画面に反映するコマンド(引数はLayout)
        /// </summary>
        public ICommand ChangeLayoutCommand { get; set; }

        public void SetChangeLayoutCommandVM(ChangeVideoLayoutCommandVM vm)
        {
            changeLayoutCommandVM = vm;
            // Syncs the new button with the current layout now, since it is otherwise updated only
            // on the next ChangeLayout.
            vm.Update(isLayout);
        }

        public void SetChangeVideoOnOffCommandVM(ChangeVideoOnOffCommandVM vm)
        {
            changeVideoOnOffCommandVM = vm;
            vm.Update(isLayout);
        }

        public void SetChangeChatOnOffCommandVM(ChangeChatOnOffCommandVM vm)
        {
            changeChatOnOffCommandVM = vm;
            vm.Update(isLayout);
        }

        /// <summary>
        /// レイアウトを変えて画面とボタンに反映する(force=trueなら同じレイアウトでも反映する)
        /// </summary>
        public void ChangeLayout(Layout layout, bool force = false)
        {
            // Without force, asking for the current layout does nothing at all: the screen command
            // does not run and no button is updated.
            if (!force && layout == isLayout)
            {
                return;
            }
            // Stored before the command and updates run, so the buttons' CanExecute checks read
            // the new layout. While ChangeLayoutCommand or a button VM is unset, its step is
            // skipped but the layout is still stored.
            isLayout = layout;
            ChangeLayoutCommand?.Execute(layout);
            changeLayoutCommandVM?.Update(layout);
            changeVideoOnOffCommandVM?.Update(layout);
            changeChatOnOffCommandVM?.Update(layout);
        }
    }

    /// <summary>
    /// レイアウト切替ボタン(映像とチャットの横並び／チャットの全面表示)
    /// </summary>
    public class ChangeVideoLayoutCommandVM : BindableBase
    {
        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        private DelegateCommand command;
        public ICommand Command { get { return command; } }

        public ChangeVideoLayoutCommandVM(LayoutManager layoutManager)
        {
            // チャットを表示していないときは切り替えない
            command = new DelegateCommand(
                _ => layoutManager.ChangeLayout(layoutManager.isLayout == LayoutManager.Layout.VideoAndChat ? LayoutManager.Layout.ChatOnly : LayoutManager.Layout.VideoAndChat),
                _ => layoutManager.isLayout != LayoutManager.Layout.VideoOnly);
        }

        public void Update(LayoutManager.Layout layout)
        {
            // On means chat fills the whole area (ChatOnly).
            IsOn = layout == LayoutManager.Layout.ChatOnly;
            // CanExecute depends on the layout, so it is re-queried on each update; in VideoOnly
            // the button is disabled.
            command.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// 映像オンオフボタン(オフにするとチャットを全面に表示する)
    /// </summary>
    public class ChangeVideoOnOffCommandVM : BindableBase
    {
        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        public ICommand Command { get; private set; }

        public ChangeVideoOnOffCommandVM(LibV5Lite libV5Lite, LayoutManager layoutManager, PersistenceManager persistenceManager, ChangeLayoutMode changeLayoutMode)
        {
            Command = new DelegateCommand(_ =>
            {
                // While video is shown, the press switches to ChatOnly, which hides video.
                if (IsOn)
                {
                    layoutManager.ChangeLayout(LayoutManager.Layout.ChatOnly);
                    return;
                }
                // 映像を戻すときは保存している映像レイアウトに戻す
                changeLayoutMode.SetLayoutMode(persistenceManager.GetVideoModeIsFlat());
                layoutManager.ChangeLayout(LayoutManager.Layout.VideoOnly);
            });
        }

        public void Update(LayoutManager.Layout layout)
        {
            // Video counts as on in both VideoOnly and VideoAndChat.
            IsOn = layout != LayoutManager.Layout.ChatOnly;
        }
    }

    /// <summary>
    /// テキストチャットオンオフボタン
    /// </summary>
    public class ChangeChatOnOffCommandVM : BindableBase
    {
        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        public ICommand Command { get; private set; }

        public ChangeChatOnOffCommandVM(LayoutManager layoutManager)
        {
            // With chat on (VideoAndChat or ChatOnly) the press goes to VideoOnly; with chat off
            // it goes to VideoAndChat.
            Command = new DelegateCommand(_ => layoutManager.ChangeLayout(IsOn ? LayoutManager.Layout.VideoOnly : LayoutManager.Layout.VideoAndChat));
        }

        public void Update(LayoutManager.Layout layout)
        {
            IsOn = layout != LayoutManager.Layout.VideoOnly;
        }
    }

    /// <summary>
    /// 映像レイアウト(フラット／アクティブスピーカー)をライブラリに設定する
    /// </summary>
    public class ChangeLayoutMode
    {
        private ILibV5Lite libV5Lite;

        public ChangeLayoutMode(ILibV5Lite libV5Lite)
        {
            this.libV5Lite = libV5Lite;
        }

        public void SetLayoutMode(bool isFlat)
        {
            // true selects the flat mode, false the active-speaker mode.
            libV5Lite.SetVideoLayout(isFlat ? VM5VideoLayoutMode_tag.VM5_VIDEO_LAYOUT_MODE_FLAT : VM5VideoLayoutMode_tag.VM5_VIDEO_LAYOUT_MODE_ACTIVE_SPREAKER);
        }
    }
}
