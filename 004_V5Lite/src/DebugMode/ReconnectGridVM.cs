/*
 * Lets the debug window stage a reconnect by hand. Each command waits five seconds, reports
 * OnReconnectRunning to the conference event sink, waits five more, then reports either a
 * reconnected conference or leaving with an unknown conference error.
 */
using Reactive.Bindings;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using V5Lite.Models;
using vrms5cli;
using Vrms5;

namespace V5Lite.DebugMode
{
    public class ReconnectGridVM
    {
        private ReactiveProperty<bool> CanReconnect { get; set; }
        public AsyncReactiveCommand StartThenSuccessCommand { get; private set; }
        public AsyncReactiveCommand StartThenFailureCommand { get; private set; }
        private RXLibVM5 RXLibVM5 { get; set; }

        public ReconnectGridVM(RXLibVM5 rxLibVM5)
        {
            RXLibVM5 = rxLibVM5;
            CanReconnect = new ReactiveProperty<bool>(true, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            // Both commands come from the same CanReconnect, so they share one can-execute state:
            // during either ten-second run CanReconnect is false and both are disabled, so runs
            // cannot overlap.
            StartThenSuccessCommand = CanReconnect.ToAsyncReactiveCommand();
            StartThenFailureCommand = CanReconnect.ToAsyncReactiveCommand();
            StartThenSuccessCommand.Subscribe(
                async (_) =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.OnReconnectRunning();
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    // ConferenceInfo is read only after both delays, so the sink gets whatever it
                    // holds ten seconds after the command starts.
                    RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.OnReconnectConference(RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.ConferenceInfo);
                });
            StartThenFailureCommand.Subscribe(
                async (_) =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.OnReconnectRunning();
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    var errorInfo = new V5ErrorInfoCli
                    {
                        reason = V5ErrorReason_tag.V5ErrorReason_Conference_Unknown,
                    };
                    RXLibVM5.EventSinkClis.V5ConferenceEventSinkCli.OnLeavedConference(errorInfo);
                });

        }


    }
}
