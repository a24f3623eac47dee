/*
 * Hosts a questionnaire UI in a draggable panel over the meeting window, and drives the menu
 * button that opens the questionnaire list. MovableUiContainer builds a title bar, a content row
 * and a full-size message-box layer in code. The title bar binds to a MovableUiContainerVM set as
 * its DataContext. The panel moves and is clamped into the window only through the left and top of
 * its Margin, and a content height change resizes it and asks its IUIContainer to refit.
 * ChangeQuestionnaireOnOffCommandVM turns a button press into IsPopupOpen through a callback set
 * by its owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace V5Lite
{
    /// <summary>
    /// アンケートUIを中央に載せるウィンドウ側の口（GuiWindow）
    /// </summary>
    public interface IUIContainer
    {
        /// <summary>メインウィンドウ中央にUiを表示する</summary>
        void AddCenter(MovableUiContainer ui);
        /// <summary>保持しているUIを縦方向にアジャストする</summary>
        void FitMeVertically();
        /// <summary>保持しているUIを削除する</summary>
        void Remove();
    }

    /// <summary>
    /// アンケート一覧をメニューのポップアップに出す口
    /// </summary>
    public interface IQuestionnaireListView
    {
        void ShowQuestionnaireList(FrameworkElement questionnaireList);
        void HideQuestionnaireList(bool closeMenu);
    }

    /// <summary>
    /// タイトルバーでドラッグ移動できるアンケートUIの入れ物
    /// </summary>
    public class MovableUiContainer : Grid
    {
        private IUIContainer uiContainer;
        private Border contentArea;
        /// <summary>
        /// Pointer position at the last drag step, in the parent's coordinates; null when no drag
        /// is in progress.
        /// </summary>
        private Point? dragStart;
        private double contentHeight;

        /// <summary>入れ物の上に出すメッセージボックスの場所</summary>
        public Border MessageBoxArea { get; private set; }

        public MovableUiContainer(IUIContainer uiContainer)
        {
            this.uiContainer = uiContainer;
            // Opaque, as it lies over the meeting's video.
            Background = System.Windows.Media.Brushes.White;

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition());

            var titleBar = new DockPanel();
            var close = new Button { Content = "×" };
            // These bindings, and Title below, resolve against the DataContext by name and match
            // the properties of MovableUiContainerVM.
            close.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
            close.SetBinding(UIElement.VisibilityProperty, new Binding("CloseVisibility"));
            DockPanel.SetDock(close, Dock.Right);
            titleBar.Children.Add(close);
            var title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, new Binding("Title"));
            titleBar.Children.Add(title);
            // Handled, so that the window under it (MainWindow drags itself on a press) does not move instead.
            titleBar.MouseLeftButtonDown += (s, e) => { dragStart = e.GetPosition(Parent as IInputElement); titleBar.CaptureMouse(); e.Handled = true; };
            // Clearing dragStart ends the drag; the capture taken on press keeps MouseMove
            // arriving even while the pointer is off the title bar.
            titleBar.MouseLeftButtonUp += (s, e) => { dragStart = null; titleBar.ReleaseMouseCapture(); };
            titleBar.MouseMove += (s, e) =>
            {
                if (dragStart == null)
                {
                    return;
                }
                var p = e.GetPosition(Parent as IInputElement);
                // Moves by the delta since the last step: dragStart (100,50) with the pointer at
                // (110,45) adds 10 to Left and -5 to Top. dragStart is then advanced, so the next
                // move uses a fresh delta instead of one that keeps growing.
                Margin = new Thickness(Margin.Left + p.X - dragStart.Value.X, Margin.Top + p.Y - dragStart.Value.Y, 0, 0);
                dragStart = p;
            };
            Children.Add(titleBar);

            contentArea = new Border();
            SetRow(contentArea, 1);
            Children.Add(contentArea);

            MessageBoxArea = new Border();
            // Spans both rows and is added last, so it is drawn over the title bar and the
            // content.
            SetRowSpan(MessageBoxArea, 2);
            Children.Add(MessageBoxArea);
        }

        public void AddContent(UIElement content)
        {
            contentArea.Child = content;
        }

        /// <summary>
        /// 中身の高さが変わったら入れ物の高さを合わせ、ウィンドウに収める
        /// </summary>
        public void OnContentHeightChanged(double newHeight)
        {
            // Title bar height comes from the current layout: ActualHeight 300 with content 260
            // gives 40, so a new content height of 400 sets Height to 440.
            var titleHeight = ActualHeight - contentArea.ActualHeight;
            contentHeight = newHeight;
            Height = titleHeight + newHeight;
            uiContainer.FitMeVertically();
        }

        /// <summary>
        /// 幅がウィンドウからはみ出さないように位置を寄せる
        /// </summary>
        public void FitHorizontalQuestionnaireUi(double width)
        {
            // Clamps Left into 0..width-ActualWidth, and 0 wins when the panel is wider than the
            // window. Width 800, ActualWidth 300 and Left 600 give 500; with ActualWidth 900 the
            // result is 0.
            var left = Math.Max(0, Math.Min(Margin.Left, width - ActualWidth));
            Margin = new Thickness(left, Margin.Top, 0, 0);
        }

        /// <summary>
        /// 高さがウィンドウからはみ出さないように位置と高さを合わせる（shrink=true なら縮める）
        /// </summary>
        public void FitVerticalQuestionnaireUi(double height, bool shrink)
        {
            // Height is only ever reduced here, never grown, and only when shrink is set.
            if (shrink && ActualHeight > height)
            {
                Height = height;
            }
            // Same clamp as the horizontal case: height 600, ActualHeight 200 and Top 500 give
            // 400.
            var top = Math.Max(0, Math.Min(Margin.Top, height - ActualHeight));
            Margin = new Thickness(Margin.Left, top, 0, 0);
        }
    }

    /// <summary>
    /// アンケートUIの入れ物のVM（タイトル、閉じる）
    /// </summary>
    public class MovableUiContainerVM : BindableBase
    {
        public Action OnCloseEvent;

        public string Title { get; private set; }
        public Visibility CloseVisibility { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public MovableUiContainerVM(bool closable, string title, string backgroundResourceKey)
        {
            Title = title;
            CloseVisibility = closable ? Visibility.Visible : Visibility.Collapsed;
            // Pressing close runs whatever OnCloseEvent holds at that moment, or nothing if it is
            // unset.
            CloseCommand = new DelegateCommand(_ => OnCloseEvent?.Invoke());
        }
    }
}

namespace V5Lite
{
    /// <summary>
    /// メニューのアンケートボタン（押下で一覧表示／質問中は確認、質問中はON表示）
    /// </summary>
    public class ChangeQuestionnaireOnOffCommandVM : BindableBase
    {
        /// <summary>ボタン押下。trueなら一覧を開こうとしている</summary>
        public Func<bool> DoQuestionnaireEvent;
        /// <summary>ポップアップの外が押された</summary>
        public Action DoQuestionnaireOutsidePopupEvent;

        private bool isOn;
        public bool IsOn
        {
            get { return isOn; }
            private set { SetProperty(ref isOn, value); }
        }

        private bool isPopupOpen;
        /// <summary>アンケート一覧のポップアップを開いているか</summary>
        public bool IsPopupOpen
        {
            get { return isPopupOpen; }
            set { SetProperty(ref isPopupOpen, value); }
        }

        public ICommand Command { get; private set; }

        public ChangeQuestionnaireOnOffCommandVM(libv5liteWrapper.FeatureFlags permissions)
        {
            // The popup opens only when a handler is set and returns true; with no handler the
            // press leaves it closed.
            Command = new DelegateCommand(_ => IsPopupOpen = DoQuestionnaireEvent != null && DoQuestionnaireEvent());
        }

        public void ChangeOnOff(bool on)
        {
            IsOn = on;
        }
    }
}
