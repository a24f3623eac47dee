/*
 * Tracks a zoom step as an index into a fixed ascending table of eight scale factors, from 1 to 8,
 * and exposes it as reactive properties. Up and Down move one step, clamped at the table ends, and
 * return the new factor. SetRate snaps any factor down to the largest table entry not above it,
 * and IsGreaterThanOne reports whether the step is past the first entry.
 */
using LogLevel = V5LiteCommon.VM5LoggingBase.Level;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// スケールの設定クラス
    /// </summary>
    public class ScaleSetting : IDisposable
    {
        /// <summary>
        /// ReactiveProperty（スケール数）
        /// </summary>
        public ReactiveProperty<int> RateNum { get; private set; }

        /// <summary>
        /// ReactiveProperty（現在のスケール値）
        /// </summary>
        public ReactiveProperty<int> CurrentRateNo { get; private set; }


        /// <summary>
        /// 要求
        /// </summary>
        private double[] kFitRate = new double[] { 1, 1.25, 1.50, 1.75, 2, 3, 4, 8 };

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScaleSetting()
        {
            Logging.Instance.Log(LogLevel.TraceSystem, "[In] ScaleSetting.ScaleSetting()");

            // RateNum starts at the table length, 8; Up clamps against it, so it must stay no
            // larger than the table or the kFitRate lookup would go out of range.
            RateNum = new ReactiveProperty<int>(kFitRate.Count(), ReactivePropertyMode.Default).AddTo(Disposable);
            CurrentRateNo = new ReactiveProperty<int>(0, ReactivePropertyMode.Default).AddTo(Disposable);

            Logging.Instance.Log(LogLevel.TraceSystem, "[Out] ScaleSetting.ScaleSetting()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ScaleSetting()
        {
            Dispose(false);
        }


        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="diposing"></param>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        public double Up()
        {
            // At index 7 with RateNum 8, min(8, 7) keeps the index at 7 and the result stays 8.0;
            // from index 2 it moves to 3 and returns 1.75.
            CurrentRateNo.Value = Math.Min(CurrentRateNo.Value + 1, RateNum.Value - 1);

            return kFitRate[CurrentRateNo.Value];
        }

        public double Down()
        {
            // At index 0, max(0, -1) holds the index at 0, so the result stays 1.0.
            CurrentRateNo.Value = Math.Max(0, CurrentRateNo.Value - 1);

            return kFitRate[CurrentRateNo.Value];
        }

        public void SetRate(double rate)
        {
            CurrentRateNo.Value = GetRateNo(rate);
        }

        public bool IsGreaterThanOne()
        {
            return CurrentRateNo.Value > 0;
        }

        private int GetRateNo(double rate)
        {
            int ret = 0;

            // The scan stops at the first entry above the rate; 1.6 passes 1, 1.25 and 1.5 and
            // stops at 1.75, giving index 2. Rates below 1, and NaN, stop at once and give 0,
            // while 8 or more gives 7.
            for (int i = 0; i < kFitRate.Count(); i++)
            {
                if (!(rate >= kFitRate[i]))
                {
                    break;
                }

                ret = i;
            }

            return ret;
        }
    }
}
