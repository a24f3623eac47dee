/*
 * Builds the debug window's tabs, creating each grid and pairing it with a view model over the one
 * shared RXLibVM5, so every tab acts on the live application state. Four grids get their view
 * model through DataContext, while ReconnectGrid takes it through its constructor. The window must
 * call Dispose when it closes; that call disposes only the DevicesGridVM, which writes the
 * original device lists back.
 */
using Reactive.Bindings;  // リアクティブプロパティを使うのに必要
using Reactive.Bindings.Extensions;  // AddTo を使うのに必要
using System.Reactive.Disposables; // CompositeDisposable を使うのに必要
using System.Windows;
using System.Windows.Controls;
using V5Lite.Models;

namespace V5Lite.DebugMode
{

    public class DebugWindowVM
    {
        public Grid CommonGrid { get; private set; }
        public Grid PermissionsGrid { get; private set; }
        public Grid EventsGrid { get; private set; }
        public Grid DevicesGrid { get; private set; }
        public ReconnectGrid ReconnectGrid { get; private set; }

        // --------------------------------------------------
        // メンバー
        // --------------------------------------------------

        // RXLibVM5 のインスタンス
        private RXLibVM5 RXLibVM5 { get; set; }

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public DebugWindowVM(RXLibVM5 rxLibVM5)
        {

            this.RXLibVM5 = rxLibVM5;

            // 共通
            this.CommonGrid = new CommonGrid();
            this.CommonGrid.DataContext = new CommonGridVM(this.RXLibVM5);

            // 権限
            this.PermissionsGrid = new PermissionsGrid();
            this.PermissionsGrid.DataContext = new PermissionsGridVM(this.RXLibVM5);

            // イベント
            this.EventsGrid = new EventsGrid();
            this.EventsGrid.DataContext = new EventsGridVM(this.RXLibVM5);

            // デバイス
            this.DevicesGrid = new DevicesGrid();
            this.DevicesGrid.DataContext = new DevicesGridVM(this.RXLibVM5);

            // Reconnect
            this.ReconnectGrid = new ReconnectGrid(new ReconnectGridVM(this.RXLibVM5));
        }

        // --------------------------------------------------
        // Dispose メソッド
        // --------------------------------------------------

        public void Dispose()
        {

            // DevicesGridで使用したので
            var vm = this.DevicesGrid.DataContext as DevicesGridVM;
            // Dispose here is a plain method, not IDisposable; DebugWindow calls it directly on
            // closing. The ?. skips the call if DataContext no longer holds a DevicesGridVM.
            vm?.Dispose();

        }

    }
}
