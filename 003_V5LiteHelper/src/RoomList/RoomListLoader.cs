/*
 * Polls a room list from RoomListSessionManager on a background task and publishes it through
 * read-only reactive properties. Start creates the wait handles and token sources and launches
 * UpdateRoomListMain. That loop waits for the resume gate, then for the reload interval or a
 * forced update, then calls GetRoomList and turns a successful result into RxRoom objects through
 * UpdateRoomList. Suspend, Resume, ForceUpdateRoomList and Stop steer the loop through those
 * events and tokens under lockObj. Published lists are built under a separate lock, and existing
 * RxRoom instances are reused by room ID across reloads.
 */
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using V5LiteCommon;

namespace V5LiteHelper.RoomList
{
    public class RoomListLoader : IDisposable
    {
        #region Private.

        /// <summary>
        /// Source of GetRoomList; only the background loop calls it.
        /// </summary>
        RoomListSessionManager roomListSessionManager;

        /// <summary>
        /// Timeout of the second wait in each loop pass, so it is the delay before every load that
        /// is not forced.
        /// </summary>
        TimeSpan autoReloadInterval;

        /// <summary>
        /// Writable backing for RoomList; it always holds a whole new list, starting empty, and is
        /// replaced rather than mutated.
        /// </summary>
        ReactiveProperty<IReadOnlyList<RxRoom>> internalRoomList;

        /// <summary>
        /// DateTime.MinValue means no successful load yet, or the list was cleared by a failure or
        /// ResetRoomList.
        /// </summary>
        ReactiveProperty<DateTime> internalLastLoadDateTime;

        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Non-null from Start until Stop; every control method checks it under lockObj and does
        /// nothing while it is null.
        /// </summary>
        Task loadBackgroundTask;

        /// <summary>
        /// Set only by Stop. It is index 0 in both WaitAny arrays, and WaitAny reports the lowest
        /// signalled index, so termination wins over a set resume or force event.
        /// </summary>
        ManualResetEvent terminateEvent;

        /// <summary>
        /// Auto-reset, so several ForceUpdateRoomList calls made before the loop waits add up to a
        /// single reload.
        /// </summary>
        AutoResetEvent forceUpdateRoomListEvent;

        /// <summary>
        /// Manual-reset gate: while it is set, the loop passes its first wait on every pass;
        /// Suspend resets it and Resume sets it.
        /// </summary>
        ManualResetEvent resumingEvent;

        /// <summary>
        /// Cancelled by Stop to abort a GetRoomList request that is in flight.
        /// </summary>
        CancellationTokenSource stopCancellationTokenSource;

        /// <summary>
        /// Cancelled by Suspend(true). A cancelled source cannot be reused, so Resume installs a
        /// new one.
        /// </summary>
        CancellationTokenSource suspendCancellationTokenSource;

        /// <summary>
        /// Decides whether a result is published. Only Suspend(true) clears it, so after
        /// Suspend(false) a pass already past the resume gate still publishes.
        /// </summary>
        bool isResuming;

        /// <summary>
        /// Guards the handles, token sources and task reference shared by the control methods and
        /// the loop.
        /// </summary>
        object lockObj = new object();

        #endregion

        #region Public.

        public ReadOnlyReactiveProperty<IReadOnlyList<RxRoom>> RoomList { get; private set; }

        public ReadOnlyReactiveProperty<DateTime> LastLoadDateTime { get; private set; }

        /// <summary>
        /// Executed on the background thread with the failing result code, just before the list is
        /// cleared.
        /// </summary>
        public ReactiveCommand<RoomListLoadResult> OnRoomListLoadFailed { get; private set; }

        /// <summary>
        /// Only sets up empty properties; nothing loads until Start is called.
        /// </summary>
        public RoomListLoader(
            RoomListSessionManager roomListSessionManager, 
            TimeSpan autoReloadInterval
            )
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.roomListLoader() autoReloadInterval = {0}", autoReloadInterval);

            this.roomListSessionManager = roomListSessionManager;

            this.autoReloadInterval = autoReloadInterval;

            internalRoomList = new ReactiveProperty<IReadOnlyList<RxRoom>>(new List<RxRoom>());

            internalLastLoadDateTime = new ReactiveProperty<DateTime>(DateTime.MinValue);

            RoomList = internalRoomList.ToReadOnlyReactiveProperty();

            LastLoadDateTime = internalLastLoadDateTime.ToReadOnlyReactiveProperty();

            OnRoomListLoadFailed = new ReactiveCommand<RoomListLoadResult>();

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.roomListLoader()");
        }
        #endregion

        #region Override.
        ~RoomListLoader()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Releases managed handles only when disposing is true. It neither signals nor waits for
        /// the loop; Stop does that.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();

                if (terminateEvent != null)
                { 
                    terminateEvent.Dispose();
                }

                if (resumingEvent != null)
                { 
                    resumingEvent.Dispose();
                }

                if(forceUpdateRoomListEvent != null)
                { 
                    forceUpdateRoomListEvent.Dispose();
                }

                if (loadBackgroundTask != null)
                { 
                    loadBackgroundTask.Dispose();
                }
            }
        }
        #endregion

        #region Private.

        /// <summary>
        /// Serializes UpdateRoomList and ResetRoomList independently of lockObj, so clearing the
        /// list never waits on lifecycle calls.
        /// </summary>
        object roomListLockObj = new object();

        /// <summary>
        /// A waiting reservation that starts within this span of the load time marks its room
        /// ComingSoon.
        /// </summary>
        static readonly TimeSpan ReservationComingSoonThreshold = TimeSpan.FromMinutes(10);
        #endregion

        #region Control.
        /// <summary>
        /// isSuspending true leaves the resume gate unset, so the loop blocks until Resume. A
        /// second Start while the loop runs does nothing.
        /// </summary>
        public void Start(bool isSuspending)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.Start()");

            lock (lockObj)
            {
                if (loadBackgroundTask == null)
                {
                    isResuming = !isSuspending;
                    resumingEvent = new ManualResetEvent(isResuming);
                    terminateEvent = new ManualResetEvent(false);
                    forceUpdateRoomListEvent = new AutoResetEvent(false);
                    stopCancellationTokenSource = new CancellationTokenSource();
                    suspendCancellationTokenSource = new CancellationTokenSource();

                    loadBackgroundTask = new Task(() => 
                    {
                        UpdateRoomListMain();
                    });

                    loadBackgroundTask.Start();
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.Start()");
        }

        public void Stop()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.Stop()");

            // The task is taken under the lock but waited on outside it. The loop also takes
            // lockObj when it builds its linked token, so waiting inside the lock could block
            // both.
            Task loadBackgroundTaskToWait = null;

            lock (lockObj)
            {
                if (loadBackgroundTask != null)
                {
                    // The terminate event breaks either wait, and the cancel aborts a pending
                    // request if GetRoomList honours its token. Clearing the field lets a later
                    // Start build fresh handles and a fresh task.
                    terminateEvent.Set();
                    stopCancellationTokenSource.Cancel();
                    loadBackgroundTaskToWait = loadBackgroundTask;
                    loadBackgroundTask = null; 
                }
            }

            if (loadBackgroundTaskToWait != null)
            { 
                loadBackgroundTaskToWait.Wait();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.Stop()");
        }

        /// <summary>
        /// Resetting the gate only stops the next pass. A pass already waiting out its interval
        /// still loads once. With withRequestCancellation true, the in-flight request is cancelled
        /// and isResuming is cleared, so that result is dropped and failures are reported only for
        /// invalid credentials.
        /// </summary>
        public void Suspend(bool withRequestCancellation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.Stop()");
            lock (lockObj)
            {
                if (loadBackgroundTask != null)
                {
                    resumingEvent.Reset();

                    if (withRequestCancellation)
                    {
                        isResuming = false;
                        suspendCancellationTokenSource.Cancel();
                    }
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.Stop()");
        }

        /// <summary>
        /// The new token source is created before the gate is set, so the next request is not
        /// linked to a source that is already cancelled.
        /// </summary>
        public void Resume()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.Stop()");

            lock (lockObj)
            {
                if (loadBackgroundTask != null)
                {
                    suspendCancellationTokenSource = new CancellationTokenSource();
                    isResuming = true;
                    resumingEvent.Set();
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.Stop()");
        }

        /// <summary>
        /// Only skips the rest of the interval wait. While suspended, the auto-reset event stays
        /// set and is consumed right after Resume, so a load follows immediately.
        /// </summary>
        public void ForceUpdateRoomList()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.ForceUpdateRoomList()");

            lock (lockObj)
            {
                if (loadBackgroundTask != null)
                {
                    forceUpdateRoomListEvent.Set();
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.ForceUpdateRoomList()");
        }

        /// <summary>
        /// Clears the published list and timestamp whether or not the loop is running; the next
        /// successful load repopulates them.
        /// </summary>
        public void ResetRoomList()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.ResetRoomList()");

            lock (roomListLockObj)
            {
                List<RxRoom> updatedRoomList = new List<RxRoom>();

                internalRoomList.Value = updatedRoomList;
                internalLastLoadDateTime.Value = DateTime.MinValue;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.ResetRoomList()");
        }

        /// <summary>
        /// Each pass waits at the resume gate first and then for the interval or a force signal, so
        /// the first load after Start comes one full interval later unless forced. For example,
        /// with a 30 s interval and no force, the first GetRoomList runs at about 30 s.
        /// </summary>
        void UpdateRoomListMain()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[In] roomListLoader.UpdateRoomListMain()");

            while (true)
            {
                if (WaitHandle.WaitAny(new WaitHandle[] { terminateEvent, resumingEvent }) == 0)
                {
                    break;
                }

                // A timeout returns WaitHandle.WaitTimeout, and a force signal returns 1; both
                // continue to the load.
                if (WaitHandle.WaitAny(new WaitHandle[] { terminateEvent, forceUpdateRoomListEvent }, autoReloadInterval) == 0)
                {
                    break;
                }

                try
                {
                    CancellationTokenSource linkedSource;

                    // The token is read under the lock because Resume may replace
                    // suspendCancellationTokenSource at the same time.
                    lock (lockObj)
                    {
                        var suspendToken = suspendCancellationTokenSource.Token;
                        var stopToken = stopCancellationTokenSource.Token;

                        linkedSource = CancellationTokenSource.CreateLinkedTokenSource(suspendToken, stopToken);
                    }

                    var task = roomListSessionManager.GetRoomList(cancellationToken: linkedSource.Token);

                    // Cancellation or a faulted request surfaces here as an AggregateException.
                    // The catch below logs it and the loop goes on to its next pass, leaving the
                    // current list unchanged.
                    task.Wait();

                    // Only AllTypesSuccess is published; every other result code takes the failure
                    // branch.
                    if (task.Result.Result == RoomListLoadResult.AllTypesSuccess)
                    {
                        if (isResuming)
                        { 
                            UpdateRoomList(task.Result.RoomList);
                        }
                        
                    }
                    else
                    {
                        Logging.Instance.Log(VM5LoggingBase.Level.Info, "roomListLoader.UpdateRoomListMain() GetRoomList() failed, ResultType = {0}", task.Result.Result);

                        // A credential error is reported and clears the list even while suspended.
                        // Other failures only do so while resuming. UpdateRoomList(null) also
                        // resets LastLoadDateTime to MinValue.
                        if (isResuming || task.Result.Result == RoomListLoadResult.InvalidUserIdOrPasswordError)
                        { 
                            OnRoomListLoadFailed.Execute(task.Result.Result);
                            UpdateRoomList(null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, "roomListLoader.UpdateRoomListMain() exception occurred");
                    Logging.Instance.Log(VM5LoggingBase.Level.Info, ex.ToString());
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Info, "[Out] roomListLoader.UpdateRoomListMain()");
        }

        private static bool IsReservationNow(RoomListSessionManager.Room.Reservation reservation)
        {
            var state = reservation.Status;

            return state == RoomListSessionManager.Room.Reservation.State.Now;
        }

        private static bool IsReservationWait(RoomListSessionManager.Room.Reservation reservation)
        {
            var state = reservation.Status;

            return state == RoomListSessionManager.Room.Reservation.State.Wait;
        }

        /// <summary>
        /// Both Extension and ESP count as extended.
        /// </summary>
        private static bool IsReservationExtension(RoomListSessionManager.Room.Reservation reservation)
        {
            var state = reservation.Status;

            return 
                state == RoomListSessionManager.Room.Reservation.State.Extension ||
                state == RoomListSessionManager.Room.Reservation.State.ESP;
        }

        /// <summary>
        /// Checks in order of precedence. Any Extension or ESP reservation gives Extended.
        /// Otherwise, any Now reservation for a meeting other than the room's current MeetingID
        /// gives Extended, and Now reservations that all match give Now. Otherwise, the earliest
        /// Wait start is compared with now. For example, at 9:52 with waits at 10:00 and 11:00, the
        /// gap is 8 minutes, 8 ≤ 10, so the result is ComingSoon. A start already past gives a
        /// negative gap, which is also ComingSoon.
        /// </summary>
        private static RxRoom.ReservationNoticeState DetermineReservationNoticeStatus(DateTime now, RoomListSessionManager.Room room)
        {
            var reservations = room.Reservations;

            var extensionReservations = reservations.Where(r => IsReservationExtension(r)).ToArray();

            if (extensionReservations.Length != 0)
            {
                return RxRoom.ReservationNoticeState.Extended;
            }

            var nowReservations = reservations.Where(r => IsReservationNow(r)).ToArray();

            if (nowReservations.Length != 0)
            {
                if (nowReservations.Where(r => r.MeetingID != room.MeetingID).ToArray().Length != 0)
                {
                    return RxRoom.ReservationNoticeState.Extended;
                }
                else
                {
                    return RxRoom.ReservationNoticeState.Now;
                }
            }

            var waitReservations = reservations.Where(r => IsReservationWait(r)).ToArray();

            if (waitReservations.Length == 0)
                return RxRoom.ReservationNoticeState.None;

            TimeSpan timeToNearestWaitStart = waitReservations.Select(r => r.StartDateTime).Min() - now;

            if (timeToNearestWaitStart <= ReservationComingSoonThreshold)
            {
                return RxRoom.ReservationNoticeState.ComingSoon;
            }
            else
            {
                return RxRoom.ReservationNoticeState.None;
            }
        }

        /// <summary>
        /// Null clears the list. Otherwise the list is rebuilt in the order the server returned it.
        /// Rooms missing from the result are dropped, and the local DateTime.Now serves both as the
        /// load timestamp and as the reference time for notice states.
        /// </summary>
        void UpdateRoomList(IReadOnlyList<RoomListSessionManager.Room> roomList)
        {
            lock (roomListLockObj)
            {
                List<RxRoom> updatedRoomList = new List<RxRoom>();
                DateTime loadDateTime = DateTime.MinValue;

                if (roomList != null)
                { 
                    loadDateTime = DateTime.Now;                
                    // A copy of the current list, so lookups by ID run against a fixed snapshot.
                    List<RxRoom> currentRxRoomList = new List<RxRoom>(internalRoomList.Value);

                    foreach (var room in roomList)
                    { 
                        RxRoom.ReservationNoticeState rstate = DetermineReservationNoticeStatus(loadDateTime, room);

                        List<RxRoom.Particiapnt> particiapnts = new List<RxRoom.Particiapnt>();

                        foreach (var participant in room.Participants)
                        {
                            RxRoom.Particiapnt rxParticipant = new RxRoom.Particiapnt(participant.Name);

                            particiapnts.Add(rxParticipant);
                        }

                        List<RxRoom.Reservation> reservations = new List<RxRoom.Reservation>();

                        foreach (var reservation in room.Reservations)
                        {
                            RxRoom.Reservation rxReservation = new RxRoom.Reservation(
                                reservation.ID,
                                reservation.Name,
                                reservation.StartDateTime,
                                reservation.EndDateTime
                                );

                            reservations.Add(rxReservation);
                        }


                        // Rooms are matched by ID only; if two current rooms share an ID, Find
                        // returns the first.
                        var currentRxRoom = currentRxRoomList
                            .Find(r => r.ID.Value == room.ID);

                        if (currentRxRoom == null)
                        { 
                            currentRxRoom = new RxRoom(
                                room.ID, 
                                room.Name, 
                                rstate,
                                room.MaxParticipantCount,
                                room.ParticipantCount,
                                particiapnts,
                                reservations
                                );
                        }
                        else
                        {
                            // Updating the existing instance keeps bindings to that RxRoom alive
                            // across reloads.
                            currentRxRoom.Update(
                                room.ID,
                                room.Name,
                                rstate,
                                room.MaxParticipantCount,
                                room.ParticipantCount,
                                particiapnts,
                                reservations
                                );

                        }


                        updatedRoomList.Add(currentRxRoom);
                    }
                }

                // A new list instance is always assigned, so subscribers see a change even when
                // the contents are unchanged.
                internalRoomList.Value = updatedRoomList;
                internalLastLoadDateTime.Value = loadDateTime;
            }
        }
        #endregion
    }
}
