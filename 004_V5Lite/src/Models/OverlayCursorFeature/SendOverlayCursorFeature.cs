/*
 * Sends the local mouse position over a shared screen as an overlay cursor. There are two
 * generator and position pairs, one for a shared desktop and one for an application window. Each
 * pair turns pointer activity into Enter, Move and Leave streams, which become show, move and hide
 * requests to the library. Which generator runs is decided by combining the sharing permission,
 * the conference's send approval and the current share target, which the sharing events keep up to
 * date. Every subscription is collected in Disposable; Dispose ends them after disposing the
 * generators and position objects.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Windows;

namespace V5Lite.Models.OverlayCursorFeature
{
    /// <summary>
    /// 共有画面マウスオーバーレイカーソル送信機能
    /// </summary>
    public class SendOverlayCursorFeature : IDisposable
    {
        #region フィールド

        private RXLibVM5 rxLibVM5;

        /// <summary>
        /// Both pairs are created once in the constructor and are afterwards only started and
        /// stopped, never replaced.
        /// </summary>
        private DesktopMouseRatePositionGenerator desktopMouseRatePositionGenerator;
        private OverlayCursorPosition desktopOverlayCursorPosition;

        private AppWindowMouseRatePositionGenerator appWindowMouseRatePositionGenerator;
        private OverlayCursorPosition appWindowOverlayCursorPosition;

        /// <summary>
        /// 共有対象
        /// </summary>
        private ReactiveProperty<PcWindowForShare> ShareTarget { get; set; }

        /// <summary>
        /// 破棄前のIDisposable
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable Disposable { get; }
            = new System.Reactive.Disposables.CompositeDisposable();

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5"></param>
        public SendOverlayCursorFeature(RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] SendOverlayCursorFeature");

            this.rxLibVM5 = rxLibVM5;

            // デスクトップマウスレート座標生成
            this.desktopMouseRatePositionGenerator = new DesktopMouseRatePositionGenerator();
            // The position object derives Enter, Move and Leave from this generator's Position.
            // Both pairs feed the same three send methods, and the combined subscription below
            // stops both generators before starting one.
            this.desktopOverlayCursorPosition = new OverlayCursorPosition(this.desktopMouseRatePositionGenerator.Position);
            this.desktopOverlayCursorPosition.Enter.Subscribe(x =>
            {
                this.ShowOverlayCursor(x);
            }).AddTo(this.Disposable);
            this.desktopOverlayCursorPosition.Move.Subscribe(x =>
            {
                this.MoveOverlayCursor(x);
            }).AddTo(this.Disposable);
            // Only Leave values of true send a hide request; false values are dropped.
            this.desktopOverlayCursorPosition.Leave.Where(x => x).Subscribe(_ =>
            {
                this.HideOverlayCursor();
            }).AddTo(this.Disposable);

            // アプリケーションマウスレート座標生成
            this.appWindowMouseRatePositionGenerator = new AppWindowMouseRatePositionGenerator();
            this.appWindowOverlayCursorPosition = new OverlayCursorPosition(this.appWindowMouseRatePositionGenerator.Position);
            this.appWindowOverlayCursorPosition.Enter.Subscribe(x =>
            {
                this.ShowOverlayCursor(x);
            }).AddTo(this.Disposable);
            this.appWindowOverlayCursorPosition.Move.Subscribe(x =>
            {
                this.MoveOverlayCursor(x);
            }).AddTo(this.Disposable);
            this.appWindowOverlayCursorPosition.Leave.Where(x => x).Subscribe(_ =>
            {
                this.HideOverlayCursor();
            }).AddTo(this.Disposable);

            // 共有対象
            this.ShareTarget = new ReactiveProperty<PcWindowForShare>().AddTo(this.Disposable);

            // 共有を開始した場合
            this.rxLibVM5.SharingFeature.ShareSysDesktopStarted += x =>
            {
                this.ShareTarget.Value = x;
            };
            // アプリケーションウィンドウ共有を開始した場合
            this.rxLibVM5.SharingFeature.ShareAppWindowStarted += x =>
            {
                this.ShareTarget.Value = x;
            };
            // 共有が停止された場合
            this.rxLibVM5.SharingFeature.Unshared += x =>
            {
                // Setting null stops a running generator through the combined subscription below.
                this.ShareTarget.Value = null;
            };

            // 共有中でオーバーレイカーソル送信の権限がある場合のみ座標生成開始
            this.rxLibVM5.PermissionFeature.IsSharingOverlayCursorSendAvailable
                .CombineLatest(this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.SendOverlayCursorApproval, this.ShareTarget, (a, b, c) => new { IsAvailable = a && b, ShareTarget = c })
                .ObserveOnUIDispatcher()
                .Subscribe(x =>
                {
                    // Any running generator is stopped before a new one is started.
                    this.desktopMouseRatePositionGenerator.Stop();
                    this.appWindowMouseRatePositionGenerator.Stop();

                    // Reached when permission is lost or sharing stops; nothing is started in
                    // that case.
                    if (!x.IsAvailable || x.ShareTarget == null)
                    {
                        return;
                    }

                    // A share target whose ItemType is neither DESKTOP nor APPLICATION leaves both
                    // generators stopped.
                    if (x.ShareTarget.ItemType == PcWindowForShare.ItemTypeEnum.DESKTOP)
                    {
                        this.desktopMouseRatePositionGenerator.Start(x.ShareTarget.V5Desktop);
                    }
                    else if (x.ShareTarget.ItemType == PcWindowForShare.ItemTypeEnum.APPLICATION)
                    {
                        this.appWindowMouseRatePositionGenerator.Start(x.ShareTarget.V5Window);
                    }
                })
                .AddTo(this.Disposable);

            // オーバーレイカーソル送信の権限がなくなった場合は座標生成を終了する
            this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.SendOverlayCursorApproval
                .ObserveOnUIDispatcher()
                .Where(x => !x)
                .SubscribeOnUIDispatcher()
                .Subscribe(x =>
                {
                    this.desktopMouseRatePositionGenerator.Stop();
                    this.appWindowMouseRatePositionGenerator.Stop();
                })
                .AddTo(this.Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] SendOverlayCursorFeature");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~SendOverlayCursorFeature()
        {
            // The finalizer passes false, so nothing is released here.
            this.Dispose(false);
        }

        #region IDisposable メンバ

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // Generators and position objects are disposed before the subscription container,
                // which also disposes ShareTarget.
                this.desktopMouseRatePositionGenerator?.Dispose();
                this.appWindowMouseRatePositionGenerator?.Dispose();

                this.desktopOverlayCursorPosition?.Dispose();
                this.appWindowOverlayCursorPosition?.Dispose();

                this.Disposable.Dispose();
            }
        }

        #endregion

        #region プライベート

        /// <summary>
        /// オーバーレイカーソルを表示
        /// </summary>
        /// <param name="p"></param>
        private void ShowOverlayCursor(Point p)
        {
            var request = new libv5liteWrapper.ShowOverlayCursorRequestObject();
            // Ack and Nack only log; the outcome does not change any state here.
            request.OnAck += delegate
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "  ShowOverlayCursor.OnAck");
            };
            request.OnNack += delegate
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "  ShowOverlayCursor.OnNack");
            };

            var cli = new Vrms5.VM5OverlayCursorCli();
            // Coordinates are copied unchanged from the point produced by the active generator.
            cli.x = p.X;
            cli.y = p.Y;

            this.rxLibVM5.V5Library.SendShowOverlayCursor(request, cli);
        }

        /// <summary>
        /// オーバーレイカーソルを移動
        /// </summary>
        /// <param name="p"></param>
        private void MoveOverlayCursor(Point p)
        {
            var request = new libv5liteWrapper.MoveOverlayCursorRequestObject();
            // Move acknowledgements are ignored without logging, while a Nack is still logged.
            request.OnAck += delegate
            {
            };
            request.OnNack += delegate
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "  MoveOverlayCursor.OnNack");
            };

            var cli = new Vrms5.VM5OverlayCursorCli();
            cli.x = p.X;
            cli.y = p.Y;

            this.rxLibVM5.V5Library.SendMoveOverlayCursor(request, cli);
        }

        /// <summary>
        /// オーバーレイカーソルを非表示
        /// </summary>
        private void HideOverlayCursor()
        {
            var request = new libv5liteWrapper.HideOverlayCursorRequestObject();
            request.OnAck += delegate
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "  HideOverlayCursor.OnAck");
            };
            request.OnNack += delegate
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "  HideOverlayCursor.OnNack");
            };

            // Hide carries no coordinates, only the request object with its logging handlers.
            this.rxLibVM5.V5Library.SendHideOverlayCursor(request);
        }

        #endregion
    }
}
