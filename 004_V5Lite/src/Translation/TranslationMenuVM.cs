/*
 * Exposes whether the translation menu is available as two read-only reactive flags built from the
 * permission feature. IsSystemAvailable mirrors the system-level permission. IsEnabled is true
 * only while the system, user and room permissions are all true. Both flags start as false, skip
 * repeated equal values, and give the latest value to each new subscriber. Each flag is also
 * logged on the UI dispatcher when it changes.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using V5Lite.Models;

namespace V5Lite.Translation
{
    public class TranslationMenuVM
    {
        #region Property

        // 各権限を照合して、利用可能ならTrueを返す。
        public ReadOnlyReactiveProperty<bool> IsSystemAvailable { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsEnabled { get; private set; }

        /// <summary>
        /// RXLibVM5
        /// </summary>
        private RXLibVM5 rxLibVM5;

        #endregion

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TranslationMenuVM(RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;

            IsSystemAvailable = this.rxLibVM5.PermissionFeature.IsTranslationSystemAvailabilityEnabled
                                                    .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, null);

            // 購読
            IsSystemAvailable.ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "  TranslationMenuVM IsTranslationRoomAvailabilityEnabled.Subscribe x {0}", x);
            });

            // 全て用意できたら表示させる
            IsEnabled = Observable.CombineLatest(rxLibVM5.PermissionFeature.IsTranslationSystemAvailabilityEnabled,
                                                 rxLibVM5.PermissionFeature.IsTranslationUserAvailabilityEnabled,
                                                 rxLibVM5.PermissionFeature.IsTranslationRoomAvailabilityEnabled,
                                                 (a, b, c) =>
                                                 {
                                                     // CombineLatest emits only after all three sources
                                                     // have produced a value, so IsEnabled keeps its
                                                     // initial false until then. For example, the inputs
                                                     // true, true, false give false, and the menu stays
                                                     // disabled until the room permission is also
                                                     // granted.
                                                     return a & b & c;
                                                 })
                                                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, null);

            // 購読
            IsEnabled.ObserveOnUIDispatcher().Subscribe(x =>
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.LOG_INFO, "  TranslationMenuVM HaveUsePermission.Subscribe x {0}", x);
            });
        }

        #endregion
    }
}
