using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Network;
using V5LiteHelper.Portal.API;

namespace V5LiteHelper.RejoinConference
{
    /// <summary>
    /// Drives one rejoin attempt. It regenerates a volatile token, waits for the previous
    /// conference application to exit, then publishes a start request. Status goes from IsRunning
    /// to Completed, Aborted or Canceled. Start and Stop put it back to Initial.
    /// </summary>
    public class RejoinConferenceFeature : IDisposable
    {
        /// <summary>
        /// The first attempt runs without delay and each retry waits 5 seconds. With 12 attempts
        /// that gives 11 waits of 5 s, or 55 s of delay before the last request, plus the time each
        /// request takes.
        /// </summary>
        private static readonly int REGENERATE_TOKEN_MAX_COUNT = 12;
        private static readonly TimeSpan REGENERATE_TOKEN_MAX_INTERVAL = TimeSpan.FromSeconds(5.0);
        /// <summary>
        /// Passed to the client as the per-request timeout. The catch block below treats a timeout
        /// as 5 seconds.
        /// </summary>
        private static readonly ulong REGENERATE_TOKEN_TIMEOUT = 5000;
        /// <summary>
        /// The result string must equal this exactly, by ordinal comparison. The response must also
        /// carry a non-empty token to count as success.
        /// </summary>
        private static readonly string REGENERATE_TOKEN_RESULT_SUCCESS = "OK";

        public enum RejoiningState
        {
            Initial,          // Initial Status
            IsRunning,        // Processing in progress
            Canceled,         // Rejoining process has been canceled
            Aborted,          // Stopped the rejoining process due to failure
            Completed         // Rejoining process has been completed (successful)
        };

        /// <summary>
        /// The outcome of one response that was received. Retries are decided by exception type in
        /// RegenerateToken, not here.
        /// </summary>
        private enum NextAction
        {
            Finish,
            Abort
        };

        // Processing status
        public ReactiveProperty<RejoiningState> Status { get; private set; }

        // Rejoining in progress
        public ReadOnlyReactiveProperty<bool> IsRejoining { get; private set; }

        // Request to start the conference application
        public ReactiveProperty<RejoinConferenceInfo> StartConferenceApplicationRequest { get; private set; }

        // Previous conference application has been finished (exited)
        private readonly ReactiveProperty<bool> isPreviousConferenceApplicationExited;

        // Regenerated volatile token
        private readonly ReactiveProperty<string> regeneratedVolatileToken;

        // Processing target request
        private readonly ReactiveProperty<RejoinConferenceRequestInfo> currentRequest;

        private readonly IPersistenceManager persistenceManager;
        private CompositeDisposable disposable = new CompositeDisposable();
        private CancellationTokenSource regenerateCancellationTokenSource;

        public RejoinConferenceFeature(IPersistenceManager persistenceManager)
        {
            this.persistenceManager = persistenceManager;

            // DistinctUntilChanged means setting the same state twice raises nothing.
            // RaiseLatestValueOnSubscribe hands the current state to each new subscriber at once.
            this.Status = new ReactiveProperty<RejoiningState>(RejoiningState.Initial, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(this.disposable);
            // True only while Status is IsRunning. Every guard in this class and in the facade
            // reads this.
            this.IsRejoining = this.Status.Select(status => status == RejoiningState.IsRunning).ToReadOnlyReactiveProperty().AddTo(this.disposable);
            this.StartConferenceApplicationRequest = new ReactiveProperty<RejoinConferenceInfo>().AddTo(this.disposable);
            // Reporting the exit twice changes nothing, so the combination below fires once for
            // it.
            this.isPreviousConferenceApplicationExited = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(this.disposable); ;
            this.regeneratedVolatileToken = new ReactiveProperty<string>().AddTo(this.disposable);
            // The start request fires only when all three inputs are set: a non-null request, a
            // non-empty token, and a reported exit. They can arrive in any order. Clearing
            // currentRequest stops a late token from starting the application.
            this.currentRequest = new ReactiveProperty<RejoinConferenceRequestInfo>().AddTo(this.disposable);
            this.regenerateCancellationTokenSource = new CancellationTokenSource();

            // (Previous conference application termination) + (Token regenerated) + (Communication request received)
            this.currentRequest
                .CombineLatest(this.regeneratedVolatileToken, this.isPreviousConferenceApplicationExited, (rejoinRequest, volatileToken, isExited) => new { RejoinRequest = rejoinRequest, VolatileToken = volatileToken, IsExited = isExited })
                .Where(x => x.RejoinRequest != null && !string.IsNullOrEmpty(x.VolatileToken) && x.IsExited)
                .Subscribe(x => 
                {
                    // Request to start conference application
                    this.SendStartConferenceApplicationRequest(x.RejoinRequest, x.VolatileToken);
                });
        }
        /// <summary>
        /// Passes false, so the subscriptions are released only by an explicit Dispose.
        /// </summary>
        ~RejoinConferenceFeature()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.disposable.Dispose();
            }
        }

        /// <summary>
        /// Send a Start Conference Application Request
        /// </summary>
        /// <param name="rejoinRequest"></param>
        /// <param name="volatileToken"></param>
        private void SendStartConferenceApplicationRequest(RejoinConferenceRequestInfo rejoinRequest, string volatileToken)
        {
            // Keeps the password fields of the request but uses the regenerated token in place of
            // request.Token.
            RejoinConferenceInfo requestInfo = new RejoinConferenceInfo(
                                                    rejoinRequest.AppMode,
                                                    rejoinRequest.PortalUrl,
                                                    volatileToken,
                                                    rejoinRequest.Password,
                                                    rejoinRequest.PasswordHashType,
                                                    rejoinRequest.PasswordHashCount,
                                                    rejoinRequest.PasswordSalt
                                                );

            // The request is published before Status leaves IsRunning.
            this.StartConferenceApplicationRequest.Value = requestInfo;

            this.Status.Value = RejoiningState.Completed;   // Finish (as completed)
        }

        /// <summary>
        /// Resets every input to its idle value. Status Initial makes IsRejoining false, so
        /// StartRejoining will accept the next request.
        /// </summary>
        public void Start()
        {
            if (this.regenerateCancellationTokenSource != null)
            {
                this.regenerateCancellationTokenSource.Cancel();
            }
            this.Status.Value = RejoiningState.Initial;
            this.isPreviousConferenceApplicationExited.Value = false;
            this.StartConferenceApplicationRequest.Value = null;
            this.regeneratedVolatileToken.Value = null;
            this.currentRequest.Value = null;
            this.regenerateCancellationTokenSource = null;
        }

        /// <summary>
        /// A regeneration still running is cancelled. With currentRequest null, the start request
        /// cannot fire from it.
        /// </summary>
        public void Stop()
        {
            if (this.regenerateCancellationTokenSource != null)
            {
                this.regenerateCancellationTokenSource.Cancel();
            }
            this.Status.Value = RejoiningState.Initial;
            this.isPreviousConferenceApplicationExited.Value = false;
            this.StartConferenceApplicationRequest.Value = null;
            this.regeneratedVolatileToken.Value = null;
            this.currentRequest.Value = null;
        }

        /// <summary>
        /// Start the rejoining process
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Returns true if started, false if rejoining is already in progress</returns>
        public bool StartRejoining(RejoinConferenceRequestInfo request)
        {
            // Only one attempt runs at a time. A second request during a rejoin changes nothing.
            if (this.IsRejoining.Value)
            {
                return false;   // If the rejoining is in progress, it will be ignored.
            }

            // Processing status : IsRunning
            this.Status.Value = RejoiningState.IsRunning;
            // Leftovers from the previous attempt are cleared before currentRequest is set.
            // Otherwise an old token or exit flag could combine with the new request at once.
            this.isPreviousConferenceApplicationExited.Value = false;
            this.StartConferenceApplicationRequest.Value = null;
            this.regeneratedVolatileToken.Value = null;
            this.currentRequest.Value = request;
            // Each attempt gets its own source, so cancelling one attempt never reaches the next.
            this.regenerateCancellationTokenSource = new CancellationTokenSource();

            // Generate volatile token
            RegenerateToken(request);
            // RegenerateToken returns at its first await, so true means the attempt started, not
            // that a token was obtained.
            return true;
        }

        /// <summary>
        /// Cancel rejoining process
        /// </summary>
        public void CancelRejoining()
        {
            if (!this.IsRejoining.Value)
            {
                return; // Do nothing if rejoining is not in progress
            }

            // Cancel the process of regenerating token
            if (this.regenerateCancellationTokenSource != null)
            {
                // Cancelling makes the pending delay or request throw, which ends the retry chain.
                this.regenerateCancellationTokenSource.Cancel();
            }

            this.Status.Value = RejoiningState.Canceled;    // Canceled
            // Also keeps a token that arrives after cancellation from triggering the start
            // request.
            this.currentRequest.Value = null;
        }

        /// <summary>
        /// Received the fact that the previous conference application had termination
        /// </summary>
        /// <returns>Returns true if acceptable, otherwise false</returns>
        public bool ReceiveConferenceApplicationExited()
        {
            // Exits reported outside a rejoin are dropped, so a stale exit flag cannot complete a
            // later attempt.
            if (!this.IsRejoining.Value)
            {
                return false;  // If the processing status is not IsRejoining, it is ignored.
            }

            this.isPreviousConferenceApplicationExited.Value = true;
            return true;
        }

        /// <summary>
        /// Regenerate token
        /// </summary>
        /// <param name="request"></param>
        private async void RegenerateToken(RejoinConferenceRequestInfo request)
        {
            // Network settings are loaded once per attempt and reused by every retry.
            NetworkPreference networkPreference = new NetworkPreference(this.persistenceManager);
            networkPreference.Load();

            // The token is captured before the first await, so the whole retry chain watches the
            // source of this attempt.
            CancellationToken cancellationToken = regenerateCancellationTokenSource.Token;

            // Starts with the full count and zero delay.
            await this.RegenerateToken(request, networkPreference, REGENERATE_TOKEN_MAX_COUNT, TimeSpan.FromSeconds(0), cancellationToken);
        }

        /// <summary>
        /// Returns Finish only for an OK result with a non-empty token. A null result, any other
        /// result string, or an empty token gives Abort.
        /// </summary>
        private static NextAction DetermineNextAction(Client.RegenerateTokenResult result, out string volatileToken)
        {
            volatileToken = null;

            if (result != null)
            {
                if (result.result == REGENERATE_TOKEN_RESULT_SUCCESS && !string.IsNullOrEmpty(result.token))
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFORMATION, "DetermineNextAction : Succeeded to regenerate token.");
                    volatileToken = result.token;
                    return NextAction.Finish;
                }
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "DetermineNextAction : Failed to regenerate token. result = {0}, status = {1}, description = {2}", result.result, result.detail.status, result.detail.description);
            }
            else
            {
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "DetermineNextAction : result is null");
            }
            return NextAction.Abort;
        }

        /// <summary>
        /// Regenerate token
        /// </summary>
        /// <param name="request"></param>
        /// <param name="networkPreference"></param>
        /// <param name="regenerateTokenMaxCount">Maximum number of attempts to regenerate token</param>
        /// <param name="regenerateTokenDelay"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task RegenerateToken(RejoinConferenceRequestInfo request, NetworkPreference networkPreference, int regenerateTokenMaxCount, TimeSpan regenerateTokenDelay, CancellationToken cancellationToken)
        {
            // Retries call this method again from inside the catch blocks. Each level awaits the
            // next, and the depth is bounded by the count.
            try
            {
                // The count starts at 12 and drops by one per retry. After 12 requests the 13th
                // call lands here and aborts without sending.
                if (regenerateTokenMaxCount == 0)
                {// “Maximum number of attempts to regenerate token” reached the expected number of times
                    this.Status.Value = RejoiningState.Aborted;
                    return;
                }

                // Wait for a certain period of time until PortalServer goes down completely before trying to regenerate the token
                await Task.Delay(regenerateTokenDelay, cancellationToken);

                // Regenerate token
                Client.RegenerateTokenResult result = await this.CreateClient(request.PortalUrl, networkPreference).RegenerateToken(request.Token, REGENERATE_TOKEN_TIMEOUT, cancellationToken);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Next operation is determined from the regeneration result
                string volatileToken;
                // Only Finish publishes a token. The pipeline then completes the rejoin once the
                // exit is also reported.
                NextAction nextAction = DetermineNextAction(result, out volatileToken);
                switch (nextAction)
                {
                    case NextAction.Finish:
                        // Accepted
                        this.regeneratedVolatileToken.Value = result.token;
                        break;

                    case NextAction.Abort:
                        // Abort
                        this.Status.Value = RejoiningState.Aborted;
                        break;

                    default:
                        {
                            // Abort (normally not value)
                            this.Status.Value = RejoiningState.Aborted;
                            Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "RegenerateToken : Unexpected next action = {0}", nextAction);
                        }
                        break;
                }
            }
            catch (WebAPICommunicationException e)
            {
                if (e.InnerException is TaskCanceledException)
                {// Accepted when cancelled; otherwise a time out (WebAPI communication over 5 (REGENERATE_TOKEN_TIMEOUT) seconds) is retried
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        await this.RegenerateToken(request, networkPreference, regenerateTokenMaxCount - 1, REGENERATE_TOKEN_MAX_INTERVAL, cancellationToken);
                    }
                }
                else if (e.InnerException is System.Net.Http.HttpRequestException)
                {// Retry (WebAPI communication fails, for example, because the PortalServer appliation is down)
                    // A connection failure is retried after 5 seconds with one attempt fewer.
                    await this.RegenerateToken(request, networkPreference, regenerateTokenMaxCount - 1, REGENERATE_TOKEN_MAX_INTERVAL, cancellationToken);
                }
                else
                {// Abort (Unknown)
                    Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "RegenerateToken : Unexpected exception #1 {0}", e.ToString());
                    this.Status.Value = RejoiningState.Aborted;
                }
            }
            catch (WebAPIResponseParseException)
            {// Retry
                // A response that cannot be parsed is retried the same way as a connection
                // failure.
                await this.RegenerateToken(request, networkPreference, regenerateTokenMaxCount - 1, REGENERATE_TOKEN_MAX_INTERVAL, cancellationToken);
            }
            catch (TaskCanceledException)
            {// Accepted (Delay method detects is a cancellation request)
            }
            catch (Exception e)
            {// Abort (Unknown)
                Logging.Instance.Log(VM5LoggingBase.Level.ERROR, "RegenerateToken : Unexpected exception #2 {0}", e.ToString());
                this.Status.Value = RejoiningState.Aborted;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply another Client.
        /// </summary>
        protected virtual Client CreateClient(string serverUrl, NetworkPreference networkPreference)
        {
            return new Client(serverUrl, networkPreference);
        }
    }
}
