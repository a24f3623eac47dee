/*
 * Builds the view model for the share screen. It creates the application, desktop and whiteboard
 * share pages with their view models, exposes the page on display through Content, and offers one
 * ShareMenuItem per page. Each menu item carries a command that swaps Content to its page, first
 * refreshing the application or desktop list, plus permission observables from
 * rxLibVM5.PermissionFeature that enable or show it. SelectedItem runs the chosen item's command,
 * SelectedIndex is kept off negative values, and a change in any item's IsEnabled moves the
 * selection to the first enabled item. Dispose releases its registered properties, then the child
 * view models and the preview grid.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using V5Lite.Models;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Controls;
using V5Lite.Whiteboard;
using V5LiteCommon;
using V5LiteCommon.Properties;

namespace V5Lite
{
    public class ShareBaseGridVM : IDisposable
    {
        /// <summary>
        /// RXLibVM5
        /// </summary>
        RXLibVM5 rxLibVM5;

        /// <summary>
        /// アプリケーション共有ページ
        /// </summary>
        ShareApplicationGrid shareApplicationGrid;

        /// <summary>
        /// アプリケーション共有ページViewModel
        /// </summary>
        ShareApplicationGridVM shareApplicationGridVM;

        /// <summary>
        /// デスクトップ共有ページ
        /// </summary>
        ShareDesktopGrid shareDesktopGrid;

        /// <summary>
        /// デスクトップ共有ページViewModel
        /// </summary>
        ShareDesktopGridVM shareDesktopGridVM;

        /// <summary>
        /// ホワイトボード共有ページ
        /// </summary>
        ShareWhiteBoardGrid shareWhiteBoardGrid;

        /// <summary>
        /// Preview grid placed in the whiteboard page's Preview decorator. It is built from
        /// WhiteboardFeature.CurrentPreview and disposed together with this object.
        /// </summary>
        SimpleWBPageGrid simpleWBPageGrid;

        #region IDisposable Support
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();
        #endregion

        /// <summary>
        /// PCウィンドウ共有ボタンを表示するかどうか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPCWindowShareButtonVisible { get; private set; }

        /// <summary>
        /// 共有メニュー項目
        /// </summary>
        public ReactiveCollection<ShareMenuItem> ShareMenuItems { get; private set; }

        public ReactiveProperty<int> SelectedIndex { get; private set; }

        public ReactiveProperty<ShareMenuItem> SelectedItem { get; private set; }

        /// <summary>
        /// ホワイトボード共有ボタンのCommand
        /// </summary>
        public ReactiveCommand WhiteBoardShareButtonCommand { get; private set; }

        /// <summary>
        /// デスクトップ共有ボタンのCommand
        /// </summary>
        public ReactiveCommand DesktopShareButtonCommand { get; private set; }

        /// <summary>
        /// アプリケーション共有ボタンのCommand
        /// </summary>
        public ReactiveCommand ApplicationShareButtonCommand { get; private set; }

        /// <summary>
        /// The page on display; it starts as the whiteboard page and is replaced by the menu
        /// commands.
        /// </summary>
        public ReactiveProperty<Grid> Content { get; private set; }

        public ShareBaseGridVM(RXLibVM5 rxLibVM5, ReactiveProperty<bool> isShowList)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[In] ShareBaseGridVM");

            this.rxLibVM5 = rxLibVM5;

            ShareMenuItems = new ReactiveCollection<ShareMenuItem>().AddTo(Disposable);

            shareApplicationGrid = new ShareApplicationGrid();
            // The same isShowList goes to the application and desktop view models; the application
            // one refreshes its window list each time it turns true.
            shareApplicationGridVM = new ShareApplicationGridVM(this.rxLibVM5, isShowList);
            shareApplicationGrid.DataContext = shareApplicationGridVM;

            shareDesktopGrid = new ShareDesktopGrid();
            shareDesktopGridVM = new ShareDesktopGridVM(this.rxLibVM5, isShowList);
            shareDesktopGrid.DataContext = shareDesktopGridVM;

            shareWhiteBoardGrid = new ShareWhiteBoardGrid();
            shareWhiteBoardGrid.DataContext = new ShareWhiteBoardGridVM(this.rxLibVM5);

            // The preview grid is assigned in code as the Child of the whiteboard page's Preview
            // element.
            simpleWBPageGrid = new SimpleWBPageGrid(this.rxLibVM5.WhiteboardFeature.CurrentPreview);
            shareWhiteBoardGrid.Preview.Child = simpleWBPageGrid;

            Content = new ReactiveProperty<Grid>(shareWhiteBoardGrid).AddTo(Disposable);

            WhiteBoardShareButtonCommand = new ReactiveCommand();
            WhiteBoardShareButtonCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  WhiteBoardShareButtonCommand");
                Content.Value = shareWhiteBoardGrid;
            });

            DesktopShareButtonCommand = new ReactiveCommand();
            DesktopShareButtonCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  DesktopShareButtonCommand");
                // The desktop list is refreshed before its page is shown, so the page opens with
                // current data. The application command does the same through UpdateAppWindows.
                shareDesktopGridVM.UpdateDesktops();
                Content.Value = shareDesktopGrid;
            });

            ApplicationShareButtonCommand = new ReactiveCommand();
            ApplicationShareButtonCommand.Subscribe(_ =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  ApplicationShareButtonCommand");
                shareApplicationGridVM.UpdateAppWindows();
                Content.Value = shareApplicationGrid;
            });

            // Menu order is whiteboard, desktop, application, and the enabled-item logic below
            // picks the first enabled item in this order. The whiteboard item is enabled when
            // either the whiteboard or document conversion is permitted, and it is visible only
            // when the whiteboard system is available.
            ShareMenuItems.Add(
                new ShareMenuItem(
                    Resources.PC_WINDOW_SHARE_LABEL_WHITEBOARD,
                    WhiteBoardShareButtonCommand,
                    this.rxLibVM5.PermissionFeature.IsWhiteboardAvailabled.CombineLatest(this.rxLibVM5.PermissionFeature.IsWhiteboardDocumentConvertEnabled, (a, b) => (a || b)).ToReadOnlyReactiveProperty(),
                    this.rxLibVM5.PermissionFeature.IsWhiteboardSystemAvailabled.ToReadOnlyReactiveProperty(),
                    Resources.START_WHITEBOARD_SHARING_TOOL_TIP_TEXT
                )
            );
            // The desktop and application items are always visible, using a constant true, and
            // each is enabled by its own sharing permission.
            ShareMenuItems.Add(
                new ShareMenuItem(
                    Resources.PC_WINDOW_SHARE_LABEL_DESKTOP_SHARING,
                    DesktopShareButtonCommand,
                    this.rxLibVM5.PermissionFeature.IsSharingDesktopEnabled.ToReadOnlyReactiveProperty(),
                    Observable.Return(true).ToReadOnlyReactiveProperty(),
                    Resources.START_DESKTOP_SHARING_TOOL_TIP_TEXT
                )
            );
            ShareMenuItems.Add(
                new ShareMenuItem(
                    Resources.PC_WINDOW_SHARE_LABEL_APPLICATION_SHARING,
                    ApplicationShareButtonCommand,
                    this.rxLibVM5.PermissionFeature.IsSharingApplicationEnabled.ToReadOnlyReactiveProperty(),
                    Observable.Return(true).ToReadOnlyReactiveProperty(),
                    Resources.START_APPLICATION_SHARING_TOOL_TIP_TEXT
                )
            );

            // Selecting a menu item runs its command, which swaps Content. A null selection is
            // ignored.
            SelectedItem = new ReactiveProperty<ShareMenuItem>().AddTo(Disposable);
            SelectedItem.Where(x => x != null).Subscribe(x =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "  ShareBaseGridVM SelectedItem {0}", x.Title);
                x.Command.Execute();
            });
            SelectedIndex = new ReactiveProperty<int>().AddTo(Disposable);
            // Zip with Skip(1) pairs each value with the next, giving (old, new). When the new
            // index is negative, as when a list loses its selection, the old index is restored on
            // the UI dispatcher. For example, 2 then -1 yields (2, -1), and SelectedIndex goes
            // back to 2. The restore itself produces (-1, 2), which the filter drops because 2 is
            // not negative.
            SelectedIndex.Zip(SelectedIndex.Skip(1), (a, b) => new { oldValue = a, newValue = b }).Where(x => x.newValue < 0)
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    SelectedIndex.Value = x.oldValue;
                });

            // Whenever any item's IsEnabled emits, the first enabled item in menu order becomes
            // selected. For example, with the whiteboard disabled and the desktop enabled, the
            // index becomes 1. If no item is enabled, SelectedIndex keeps its value.
            ShareMenuItems.ObserveElementObservableProperty(x => x.IsEnabled).Subscribe(_ =>
            {
                for (int i = 0; i < ShareMenuItems.Count; i++)
                {
                    if (ShareMenuItems[i].IsEnabled.Value == true)
                    {
                        SelectedIndex.Value = i;
                        break;
                    }
                }
            });

            Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "[Out] ShareBaseGridVM");
        }

        #region IDisposable Support
        // Finalizer
        ~ShareBaseGridVM()
        {
            this.Dispose(false);
        }

        public void Dispose() { this.Dispose(true); }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Its own registered properties are disposed first, then the child view models and
                // the preview grid created in the constructor.
                Disposable.Dispose();

                // 開き子からDispose()
                if (shareApplicationGridVM != null)
                    shareApplicationGridVM.Dispose();
                if (shareDesktopGridVM != null)
                    shareDesktopGridVM.Dispose();
                if (simpleWBPageGrid != null)
                    simpleWBPageGrid.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 共有メニュー項目
        /// </summary>
        public class ShareMenuItem
        {
            /// <summary>
            /// CommandのLabel
            /// </summary>
            public string Title { get; private set; }

            /// <summary>
            /// メニュー項目に結びつくCommand
            /// </summary>
            public ReactiveCommand Command { get; private set; }

            /// <summary>
            /// CommandのRelayCommand#Command削除に伴い生成したもの
            /// 
            /// メニュー項目の有効/無効切替
            /// </summary>
            public ReadOnlyReactiveProperty<bool> IsEnabled { get; private set; }

            /// <summary>
            /// メニュー項目の表示/非表示切替
            /// </summary>
            public ReadOnlyReactiveProperty<bool> IsVisible { get; private set; }

            /// <summary>
            /// ツールチップテキスト
            /// </summary>
            public ReadOnlyReactiveProperty<string> ToolTipText { get; private set; }

            /// <summary>
            /// メニュー項目が有効状態のときのツールチップテキスト
            /// </summary>
            string EnabledToolTipText { get; set; }

            /// <summary>
            /// 共有メニュー項目VMコンストラクタ
            /// </summary>
            /// <param name="title">タイトル</param>
            /// <param name="command">ReactiveCommand</param>
            /// <param name="isEnabled">IsEnabledReadOnlyReactiveProperty</param>
            /// <param name="isVisible">IsVisibleReadOnlyReactiveProperty</param>
            /// <param name="enabledToolTipText">メニュー項目が有効状態のときのツールチップテキスト</param>
            public ShareMenuItem(string title, ReactiveCommand command, ReadOnlyReactiveProperty<bool> isEnabled, ReadOnlyReactiveProperty<bool> isVisible, string enabledToolTipText)
            {
                this.Title = title;
                this.Command = command;
                this.IsEnabled = isEnabled;
                this.IsVisible = isVisible;
                this.EnabledToolTipText = enabledToolTipText;
                // ToolTipText follows IsEnabled, giving the item's own text while enabled and the
                // shared unavailable text otherwise. Each value is logged as it passes.
                this.ToolTipText = this.IsEnabled
                    .Select(enabled => enabled ? EnabledToolTipText : Resources.UNAVAILABLE_TOOL_TIP_TEXT)
                    .Do(text => Logging.Instance.Log(VM5LoggingBase.Level.DEBUG, "ShareMenuItem#ToolTipText : {0}", text))
                    .ToReadOnlyReactiveProperty();
            }
        }
    }
}
