/*
 * Decides which conference participants get a tile and keeps their number in Count.
 * IsRenderingTarget combines the self-view settings, the view-all permission and each remote
 * participant's camera mute state. Any change to the participant list, to a camera mute flag, or
 * to the self-view or permission values recomputes Count and then raises Updated. Listeners then
 * call GetRenderingTargetParticipants for a fresh ordered snapshot with the local participant
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;
using V5LiteCommon;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// 適切なサイズとバランスで画面を描画するためのレンダリング対象に関する情報を持つクラスです。
    /// </summary>
    public class RenderingTargets : IDisposable
    {
        private RXLibVM5 RXLibVM5 { get; set; }

        /// <summary>
        /// Raised after Count is refreshed, on the thread that delivered the change; it carries no
        /// data, so handlers pull the list again.
        /// </summary>
        public event Action Updated;

        /// <summary>
        /// ReactiveProperty notifies only on a changed value, so the debug log below fires once for
        /// the initial 0 and afterwards only when the count really moves.
        /// </summary>
        public ReactiveProperty<int> Count { get; private set; }

        private ReadOnlyReactiveProperty<bool> IsSelfViewTarget { get; set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        private object lockObj = new object();

        public RenderingTargets(RXLibVM5 rxLibVM5)
        {
            if (rxLibVM5 == null)
            {
                throw new ArgumentNullException("rxLibVM5 is null.");
            }

            RXLibVM5 = rxLibVM5;

            Count = new ReactiveProperty<int>();
            Count
                .Subscribe(c =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "RenderingTargets#Count was Updated : {0}",c);
                });
            // 自分自身の映像がレンダリング対象であるかどうかの監視
            IsSelfViewTarget = RXLibVM5.SettingsFeature.IsSetShowSelfView.CombineLatest(RXLibVM5.SettingsFeature.IsSetAlwaysShowSelfView,
                                                                                        RXLibVM5.SettingsFeature.IsCameraMute,
                                                                                        (isShowSelfView, isAlwaysShowSelfView, isCameraMute) =>
            {
                // Equal to isShowSelfView && (isAlwaysShowSelfView || !isCameraMute): with show
                // on, always-show off and the camera muted the result is false, and turning
                // always-show on makes it true. The property reads false until all three sources
                // have produced a value.
                return isShowSelfView && (isAlwaysShowSelfView ? true : !isCameraMute);
            })
            .ToReadOnlyReactiveProperty()
            .AddTo(Disposable);

            // The self-view state exists before the participant subscriptions, which report the
            // current camera states at once. Count is seeded before any change arrives.
            UpdateRenderingTargetsCount();

            // Participant事象監視
            RXLibVM5.ParticipantFeature.Participants.CollectionChangedAsObservable()
                .Subscribe(_ => UpdateRenderingTargetInfo())
                .AddTo(Disposable);

            // ParticipantのCAM ON/OFF状態監視
            RXLibVM5.ParticipantFeature.Participants.ObserveElementObservableProperty(p => p.IsCamMute)
                .Subscribe(_ => UpdateRenderingTargetInfo())
                .AddTo(Disposable);

            // Optionball & Multistreaming監視
            IsSelfViewTarget.CombineLatest(RXLibVM5.PermissionFeature.IsMassVideoLayoutViewAllParticipants, (x, y) => Unit.Default)
                .Subscribe(_ => UpdateRenderingTargetInfo())
                .AddTo(Disposable);
        }

        ~RenderingTargets()
        {
            // Dispose(false) releases nothing, so only an explicit Dispose detaches the
            // subscriptions.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The self-view property and the subscriptions made in the constructor are in Disposable,
        /// so they are detached from the participant collection here.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        private void UpdateRenderingTargetInfo()
        {
            // Count is written before Updated is raised, so a handler that reads Count sees the
            // new value.
            UpdateRenderingTargetsCount();

            if (Updated != null)
            {
                Updated();
            }
        }

        private void UpdateRenderingTargetsCount()
        {
            // レンダリング対象Participantの数を更新
            Count.Value = RXLibVM5.ParticipantFeature.Participants.Count(p => IsRenderingTarget(p));
        }

        public IList<ParticipantItem> GetRenderingTargetParticipants()
        {
            lock (lockObj)
            {
                // Where is deferred, so the filter runs during the loop below, inside the lock,
                // against the collection's current contents.
                IEnumerable<ParticipantItem> participants = RXLibVM5.ParticipantFeature.Participants.Where(p => IsRenderingTarget(p));

                IList<ParticipantItem> renderingTargets = new List<ParticipantItem>();
                ParticipantItem self = null;
                foreach (ParticipantItem participant in participants)
                {
                    if (participant.IsSelf)
                    {
                        // The local participant is held back and appended last, so [self, A, B]
                        // becomes [A, B, self]. If several items are flagged IsSelf, only the last
                        // one is kept.
                        self = participant;
                    }
                    else
                    {
                        renderingTargets.Add(participant);
                    }
                }

                // レイアウトの端に配置するため、自分自身は末尾に足す
                if (self != null)
                {
                    renderingTargets.Add(self);
                }

                return renderingTargets;
            }
        }

        /// <summary>
        /// Participantの情報から、画像領域のレンダリング対象であるかどうかを判定します。
        /// </summary>
        private bool IsRenderingTarget(ParticipantItem participant)
        {
            if (participant == null)
            {
                return false;
            }

            // 自分自身の状態は設定から取得
            if (participant.IsSelf)
            {
                return IsSelfViewTarget.Value;
            }

            // MultiStreaming契約、オールユーザー閲覧Optionball契約をしている場合には、
            // ポーズ中の画像も表示する。
            if (RXLibVM5.PermissionFeature.IsMassVideoLayoutViewAllParticipants.Value)
            {
                // With the view-all permission, every remote participant is a target even when the
                // camera is muted.
                return true;
            }

            // 相手側のCAM ON/OFF状態で判断する
            return participant.IsCamMute.Value ? false : true;
        }
    }
}
