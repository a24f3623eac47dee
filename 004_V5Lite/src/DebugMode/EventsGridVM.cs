/*
 * Lets the debug window fake a stream alarm: each distinct value of RxSourcesReducedCPU becomes a
 * V5AppStreamAlarmCli carrying that flag, handed straight to the conference event sink's
 * OnStreamAlarmInfo. Dispose ends the subscription; the finalizer path does nothing.
 */
using Reactive.Bindings;  // リアクティブプロパティを使うのに必要
using Reactive.Bindings.Extensions;  // AddTo を使うのに必要
using System; // IDisposable を使うのに必要
using System.Reactive.Disposables; // CompositeDisposable を使うのに必要
using V5Lite.Models;

namespace V5Lite.DebugMode
{

    public class EventsGridVM : IDisposable
    {
        private RXLibVM5 rxLibVM5;

        // RxSourcesReducedCPU
        public ReactiveProperty<bool> RxSourcesReducedCPU { get; private set; }

        // Dispose
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public EventsGridVM(RXLibVM5 rxLibVM5)
        {
            this.rxLibVM5 = rxLibVM5;

            // Starts false and raises it on subscribe, so an alarm with rxSourcesReducedCPU false
            // is sent as soon as the view model is built; setting the same value again sends
            // nothing.
            this.RxSourcesReducedCPU = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.RxSourcesReducedCPU.Subscribe(on =>
            {

                // A new alarm object is built per change; the other parts are fresh default
                // instances rather than null.
                var info = new Vrms5.V5AppStreamAlarmCli
                {
                    participantLimitInfo = new Vrms5.V5ParticipantLimitInfoCli(),
                    selectedParticipants = new Vrms5.V5SelectedParticipantsCli(),
                    streamAlarmInfo = new Vrms5.V5StreamAlarmInfoCli
                    {
                        rxSourcesReducedCPU = on
                    },
                };

                // Runs synchronously inside the Subscribe callback, on the thread that set the
                // property.
                this.rxLibVM5.EventSinkClis.V5ConferenceEventSinkCli.OnStreamAlarmInfo(info);

            }).AddTo(this.Disposable);
        }

        // --------------------------------------------------
        // デストラクタ
        // --------------------------------------------------

        ~EventsGridVM()
        {

            // Dispose メソッドのオーバーロードを呼ぶ
            this.Dispose(false);
        }

        // --------------------------------------------------
        // Dispose メソッド
        // --------------------------------------------------

        public void Dispose()
        {

            // Dispose メソッドのオーバーロードを呼ぶ
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {

            if (diposing)
            {
                this.Disposable.Dispose();
            }
        }
    }
}
