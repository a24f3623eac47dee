/*
 * Drives screen sharing for the local user: each request to share a desktop, an application window
 * or pushed image data becomes a SharingRequest handed to the active Mode. OldMode calls the
 * library directly, while WhiteboardMode first sends a will-start or will-stop request and calls
 * the library only from its ack handler. One request runs at a time: a new request while sharing
 * is busy is queued as Next, the current share is stopped, and the queued one starts when the
 * library reports the none state. Mode events flow back here and become public events on the UI
 * dispatcher and the IsShare*Self flags. Nothing is acted on until SetSharingAPIType replaces the
 * initial NullMode.
 */
namespace V5Lite.Models
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using vrms5cli;
    using V5LiteCommon;
    using libv5liteWrapper;


    using V5WindowCli = global::V5WindowCli;
    using V5DesktopCli = global::V5DesktopCli;
    using WindowAndDesktopList = global::V5WindowsAndDesktopsCli;
    using VrWillSharingType = global::vrms5cli.VM5WillSharingType_tag;

    public partial class SharingFeatureBase : IDisposable
    {
        /// <summary>
        /// Starts as Auto and becomes WhiteboardAvailabled or Old once IsWhiteboardSystemAvailabled
        /// emits; SetSharingAPIType reads it when called with Auto.
        /// </summary>
        private ReadOnlyReactiveProperty<SharingAPIType> SharingAPITypeOnAuto { get; set; }
        public IObservable<V5RemotePointer> RemotePointerObjectAdded { get; private set; }
        public ReactiveCollection<V5DesktopCli> DesktopCliList { get; private set; }
        public ReactiveCollection<V5WindowCli> WindowCliList { get; private set; }
        /// <summary>
        /// Fed only by the active mode's OnSelfSharingTypeChanged; the four IsShare*Self flags
        /// below are derived from it.
        /// </summary>
        private ReactiveProperty<SharingType> SelfSharingStatus { get; set; }
        public ReadOnlyReactiveProperty<bool> IsShareSomethingSelf { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsShareDesktopSelf { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsShareAppWindowSelf { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsShareExApplicationSelf { get; private set; }

        /// <summary>
        /// Start events come from OnWillStartSharingResponsed and carry the request's target;
        /// ShareExApplicationStarted has no argument because that request's target is null.
        /// </summary>
        public event Action<PcWindowForShare> ShareSysDesktopStarted;
        public event Action ShareSysDesktopStartError;     
        public event Action<PcWindowForShare> ShareAppWindowStarted;
        public event Action ShareAppWindowStartError;
        public event Action ShareExApplicationStarted;
        public event Action ShareExApplicationStartError;
        /// <summary>
        /// Unshared and UnshareError carry the kind of share whose stop was acknowledged or
        /// refused.
        /// </summary>
        public event Action<SharingType> Unshared;
        public event Action<SharingType> UnshareError;
        /// <summary>
        /// Raised when a SharingExApplicationRequest is stopped, just before the library's Unshare
        /// call.
        /// </summary>
        public event Action OnRequestStopExApplication;

        private CompositeDisposable Disposable { get; }
            = new CompositeDisposable();

        /// <summary>
        /// UI dispatcher used to raise the public events and, through each SharingRequest, to run
        /// the library start calls.
        /// </summary>
        private Dispatcher dispatcher;
        /// <summary>
        /// Serializes the public entry points against mode replacement; the mode has its own lock,
        /// taken after this one when both are held.
        /// </summary>
        private object lockObj = new object();
        private ISharingAPI sharingAPI;
        /// <summary>
        /// NullMode ignores every request, so sharing does nothing until SetSharingAPIType installs
        /// a real mode.
        /// </summary>
        private Mode mode = new NullMode();
        /// <summary>
        /// Window handles left out of WindowCliList by UpdateSharingTargetsList; adding a handle
        /// twice keeps a single entry.
        /// </summary>
        private HashSet<IntPtr> excludeWindowHandlers = new HashSet<IntPtr>();

        public SharingFeatureBase(Dispatcher dispatcher, ISharingAPI sharingAPI)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#SharingFeature");

            this.dispatcher = dispatcher;
            this.sharingAPI = sharingAPI;

            // Re-exposed on the UI dispatcher so subscribers can touch UI objects without
            // marshalling themselves.
            this.RemotePointerObjectAdded = this.sharingAPI.RemotePointerObjectAdded.ObserveOnUIDispatcher();

            this.DesktopCliList = new ReactiveCollection<V5DesktopCli>();
            this.WindowCliList = new ReactiveCollection<V5WindowCli>();

            // True maps to WhiteboardAvailabled and false to Old; the Auto initial value stays
            // until the flag first emits.
            this.SharingAPITypeOnAuto = sharingAPI.IsWhiteboardSystemAvailabled.Select(p => p ? SharingAPIType.WhiteboardAvailabled : SharingAPIType.Old)
                .Do(type => Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "SharingFeature#SharingAPITypeOnAuto changed to {0}.", type))
                .ToReadOnlyReactiveProperty(SharingAPIType.Auto)
                .AddTo(this.Disposable);

            this.SelfSharingStatus = new ReactiveProperty<SharingType>(SharingType.None);
            // At most one of these three flags is true at a time, since each tests
            // SelfSharingStatus for a different value.
            this.IsShareDesktopSelf = this.SelfSharingStatus.Select(x => x == SharingType.Desktop).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            this.IsShareAppWindowSelf = this.SelfSharingStatus.Select(x => x == SharingType.Application).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            this.IsShareExApplicationSelf = this.SelfSharingStatus.Select(x => x == SharingType.ExApplication).ToReadOnlyReactiveProperty().AddTo(this.Disposable);
            // Any flag being true makes this true; status Desktop gives (true, false, false) and
            // so true, while None gives all false and so false.
            this.IsShareSomethingSelf = this.IsShareDesktopSelf.CombineLatest(this.IsShareAppWindowSelf, this.IsShareExApplicationSelf, (desk, app, wb) => desk || app || wb).Do(x => Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug,
                            "SharingFeatureBase#IsShareSomethingSelf : {0}", x)).ToReadOnlyReactiveProperty().AddTo(Disposable);
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#SharingFeature");
        }

        /// <summary>
        /// Dispose(false) releases nothing, so the mode and the subscriptions are freed only by an
        /// explicit Dispose.
        /// </summary>
        ~SharingFeatureBase()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.mode != null)
                {
                    this.mode.Dispose();
                }
                // The mode is disposed first, removing its subscriptions to the sharing API before
                // the feature's own subscriptions go.
                this.Disposable.Dispose();
            }
        }

        #region SetSharingAPIType
        /// <summary>
        /// Auto is resolved at call time by SetSharingAPIType; the other two name the mode to
        /// build.
        /// </summary>
        public enum SharingAPIType
        {
            Auto,
            WhiteboardAvailabled,
            Old,
        }
        #endregion

        /// <summary>
        /// Local view of what this user shares; Application is a window and ExApplication is pushed
        /// image data.
        /// </summary>
        public enum SharingType
        {
            None,
            Desktop,
            Application,
            ExApplication,
        }


        #region SetSharingAPIType
        /// <summary>
        /// Replaces the active mode. Auto resolves to the value derived from whiteboard
        /// availability; if that flag has not emitted yet, the value is still Auto, reaches the
        /// default branch and throws InvalidOperationException. The library switch is flipped
        /// before the new mode is built. The old mode's current and queued requests are discarded
        /// with it without a stop call, and the new mode begins Idle because Idle is the
        /// zero-valued first member of SharingTask.
        /// </summary>
        public void SetSharingAPIType(SharingAPIType type)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "[In] SharingFeature#SetSharingAPIType({0})", type);

            // Held across the whole swap so no public call reaches a half-replaced mode.
            lock (this.lockObj)
            {
                var targetType = type;
                if (type == SharingAPIType.Auto)
                {
                    targetType = this.SharingAPITypeOnAuto.Value;
                }

                Mode nextMode;
                switch (targetType)
                {
                    case SharingAPIType.WhiteboardAvailabled:
                        Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "SharingFeature#SetSharingAPIType WhiteboardMode selected.");
                        this.sharingAPI.ChangeSharingFunctionSwitch(false);
                        nextMode = new WhiteboardMode(this.sharingAPI);
                        break;
                    case SharingAPIType.Old:
                        Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "SharingFeature#SetSharingAPIType OldMode selected.");
                        this.sharingAPI.ChangeSharingFunctionSwitch(true);
                        nextMode = new OldMode(this.sharingAPI);
                        break;
                    default:
                        throw new System.InvalidOperationException("invalid SharingAPIType.");
                }

                // event cancel
                this.mode.OnWillStartSharingResponsed -= this.OnWillStartSharingResponsed;
                this.mode.OnWillStopSharingResponsed -= this.OnWillStopSharingResponsed;
                this.mode.OnSelfSharingTypeChanged -= this.OnSelfSharingTypeChanged;

                this.mode.Dispose();

                // event cast
                nextMode.OnWillStartSharingResponsed += this.OnWillStartSharingResponsed;
                nextMode.OnWillStopSharingResponsed += this.OnWillStopSharingResponsed;
                nextMode.OnSelfSharingTypeChanged += this.OnSelfSharingTypeChanged;

                this.mode = nextMode;
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#SetSharingAPIType");
        }

        /// <summary>
        /// Passed into each SharingExApplicationRequest as its stop callback.
        /// </summary>
        private void OnUnshareExApplication()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#OnShareExApplicationSelfAborted");
            if (this.OnRequestStopExApplication != null)
            {
                this.OnRequestStopExApplication();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnShareExApplicationSelfAborted");
        }
        #endregion


        /// <summary>
        /// Modes may call this from library callback threads; BeginInvoke queues the public
        /// events on the UI thread and returns without waiting for them.
        /// </summary>
        private void OnWillStartSharingResponsed(VrWillSharingType sharingType, Mode.WillSharingResponseType responseType, PcWindowForShare shareTarget)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#OnWillStartSharingResponsed");
            // BeginInvoke does not block, so a non-UI caller holding the mode lock never waits
            // on the UI thread.
            this.dispatcher.BeginInvoke((Action)(() =>
            {
                // Each share kind maps Ack to its Started event and Nack to its StartError event;
                // unknown kinds raise nothing. The switch runs later on the UI thread, so the
                // outer Out log is written before these events fire.
                switch (sharingType)
                {
                    case VrWillSharingType.VM5WillSharingType_Application:
                        switch (responseType)
                        {
                            case Mode.WillSharingResponseType.Ack:
                                if (this.ShareAppWindowStarted != null)
                                {
                                    this.ShareAppWindowStarted(shareTarget);
                                }
                                break;
                            case Mode.WillSharingResponseType.Nack:
                                if (this.ShareAppWindowStartError != null)
                                {
                                    this.ShareAppWindowStartError();
                                }
                                break;
                        }
                        break;
                    case VrWillSharingType.VM5WillSharingType_Desktop:
                        switch (responseType)
                        {
                            case Mode.WillSharingResponseType.Ack:
                                if (this.ShareSysDesktopStarted != null)
                                {
                                    this.ShareSysDesktopStarted(shareTarget);
                                }
                                break;
                            case Mode.WillSharingResponseType.Nack:
                                if (this.ShareSysDesktopStartError != null)
                                {
                                    this.ShareSysDesktopStartError();
                                }
                                break;
                        }
                        break;
                    case VrWillSharingType.VM5WillSharingType_ExApplication:
                        switch (responseType)
                        {
                            case Mode.WillSharingResponseType.Ack:
                                if (this.ShareExApplicationStarted != null)
                                {
                                    this.ShareExApplicationStarted();
                                }
                                break;
                            case Mode.WillSharingResponseType.Nack:
                                if (this.ShareExApplicationStartError != null)
                                {
                                    this.ShareExApplicationStartError();
                                }
                                break;
                        }
                        break;
                    default:
                        Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnWillStartSharingResponsed");
                        return;
                }
            }
            ));
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnWillStartSharingResponsed");
        }
        
        private void OnWillStopSharingResponsed(VrWillSharingType sharingType, Mode.WillSharingResponseType responseType, PcWindowForShare shareTarget)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#OnWillStopSharingResponsed");
            // Marshals to the UI thread, as the start response does, so subscribers always run
            // on the dispatcher.
            this.dispatcher.Invoke(() =>
            {
                SharingType type;
                // Unknown share kinds return early and raise nothing.
                switch (sharingType)
                {
                    case VrWillSharingType.VM5WillSharingType_Application:
                        type = SharingType.Application;
                        break;
                    case VrWillSharingType.VM5WillSharingType_Desktop:
                        type = SharingType.Desktop;
                        break;
                    case VrWillSharingType.VM5WillSharingType_ExApplication:
                        type = SharingType.ExApplication;
                        break;
                    default:
                        Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnWillStopSharingResponsed");
                        return;
                }

                switch (responseType)
                {
                    case Mode.WillSharingResponseType.Ack:
                        // RaiseUnshared is protected so derived classes can raise Unshared without
                        // a mode response.
                        this.RaiseUnshared(type);
                        break;
                    case Mode.WillSharingResponseType.Nack:
                        if (this.UnshareError != null)
                        {
                            this.UnshareError(type);
                        }
                        break;

                }

            }
            );
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnWillStopSharingResponsed");
        }

        private void OnSelfSharingTypeChanged(SharingType selfSharingType)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#OnSelfSharingTypeChanged selfSharingType = {0}", selfSharingType);
            // Setting the same value again does not re-notify, since a ReactiveProperty by default
            // raises only on change.
            this.SelfSharingStatus.Value = selfSharingType;
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#OnSelfSharingTypeChanged");
        }


        /// <summary>
        /// Builds the request and hands it to the mode, which starts it at once if idle, or queues
        /// it and stops the current share first. shareTarget must be non-null: its Name is read for
        /// the log and its V5Desktop later by the request.
        /// </summary>
        public void ShareSysDesktop(PcWindowForShare shareTarget, bool pointerEnabled)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "[In] SharingFeature ShareSysDesktop : {0}", shareTarget.Name);
            lock (this.lockObj)
            {
                var request = new SharingDesktopRequest(this.dispatcher, this.sharingAPI, shareTarget, pointerEnabled);

                this.mode.SetRequest(request);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "[Out] SharingFeature ShareSysDesktop");
        }

        /// <summary>
        /// Same flow as ShareSysDesktop with a window request; the target's V5Window supplies the
        /// id when the start call runs.
        /// </summary>
        public void ShareAppWindow(PcWindowForShare shareTarget)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#ShareAppWindow");
            lock (this.lockObj)
            {
                var request = new SharingApplicationRequest(this.dispatcher, this.sharingAPI, shareTarget);

                this.mode.SetRequest(request);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#ShareAppWindow");
        }

        /// <summary>
        /// The request has no target and carries a callback that raises OnRequestStopExApplication
        /// whenever this share is stopped.
        /// </summary>
        public void ShareExApplication(Size size)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#ShareExApplication");
            lock (this.lockObj)
            {
                var request = new SharingExApplicationRequest(this.dispatcher, this.sharingAPI, size, () => { OnUnshareExApplication(); });
                this.mode.SetRequest(request);
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#ShareExApplication");
        }

        /// <summary>
        /// Delegated to the mode; under NullMode or with no current request nothing happens.
        /// </summary>
        public void Unshare()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#Unshare");

            lock (this.lockObj)
            {
                this.mode.Unshare();
            }

            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#Unshare");
        }

        /// <summary>
        /// Drops both the current and queued request without stopping anything, so a later none
        /// state starts no queued share.
        /// </summary>
        protected void ClearSharingRequest()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#ClearSharingRequest");
            lock (this.lockObj)
            {
                this.mode.ClearRequest();
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#ClearSharingRequest");
        }

        protected void RaiseUnshared(SharingType type)
        {
            if(this.Unshared != null)
            {
                this.Unshared(type);
            }
        }
        /// <summary>
        /// Reports the kind of the mode's current request, which is set from the moment a request
        /// is accepted, not only once sharing is confirmed; None with no request or under NullMode.
        /// </summary>
        protected SharingType GetCurrentSharingType()
        {
            lock (this.lockObj)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#GetCurrentSharingType");

                SharingType type = SharingType.None;

                SharingRequest request = this.mode.GetCurrentSharingRequest();
                if (request != null)
                {
                    type = this.ToSharingType(request.ShareType);
                }

                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#GetCurrentSharingType return : {0}", type);

                return type;
            }
        }

        /// <summary>
        /// Values other than the three share kinds map to None.
        /// </summary>
        private SharingType ToSharingType(VrWillSharingType vm5WillSharingType)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature#ToSharingType vm5WillSharingType : {0}", vm5WillSharingType);

            SharingType type = SharingType.None;

            switch (vm5WillSharingType)
            {
                case VrWillSharingType.VM5WillSharingType_Application:
                    type = SharingType.Application;
                    break;
                case VrWillSharingType.VM5WillSharingType_Desktop:
                    type = SharingType.Desktop;
                    break;
                case VrWillSharingType.VM5WillSharingType_ExApplication:
                    type = SharingType.ExApplication;
                    break;
            }
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature#ToSharingType return : {0}", type);

            return type;
        }
        /// <summary>
        /// Copies the bitmap row by row at 4 bytes per pixel and pushes it to the library without
        /// taking lockObj. For a 1280 x 720 bitmap the stride is 1280 * 4 = 5120 and the buffer is
        /// 720 * 5120 = 3,686,400 bytes, which is also passed as size.
        /// </summary>
        public void PutShareImage(RenderTargetBitmap srcBitmap)
        {
            var stride = srcBitmap.PixelWidth * 4; // 4 is 4bytes
            var bytes = srcBitmap.PixelHeight * stride;
            byte[] pixels = new byte[bytes];
            srcBitmap.CopyPixels(pixels, stride, 0);
            sharingAPI.PutShareImage(pixels, srcBitmap.PixelWidth, srcBitmap.PixelHeight, bytes);
        }

        /// <summary>
        /// Takes effect on the next UpdateSharingTargetsList call.
        /// </summary>
        public void AddSharingExclude(IntPtr handle)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "SharingFeature#AddSharingExclude handle = {0}", handle);
            this.excludeWindowHandlers.Add(handle);
        }

        /// <summary>
        /// Returns false when the handle was not in the set.
        /// </summary>
        public bool RemoveSharingExclude(IntPtr handle)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelInfo, "SharingFeature#RemoveSharingExclude handle = {0}", handle);
            return this.excludeWindowHandlers.Remove(handle);
        }

        public void UpdateSharingTargetsList()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Call] ISharingAPI.GetWindowsAndDesktops()");
            WindowAndDesktopList wadl = this.sharingAPI.GetWindowsAndDesktops();
            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Return] ISharingAPI.GetWindowsAndDesktops()");
            
            // Both lists are cleared first, so a disabled kind ends up empty rather than keeping
            // old entries.
            this.DesktopCliList.Clear();
            this.WindowCliList.Clear();

            if (this.sharingAPI.IsSharingDesktopEnabled.Value)
            {
                foreach (var v in wadl.desktops)
                {
                    this.DesktopCliList.Add(v);
                }
            }

            if (this.sharingAPI.IsSharingApplicationEnabled.Value)
            {
                // Windows whose appWindowHandle is in the exclude set are skipped; a handle added
                // through AddSharingExclude keeps its window out of WindowCliList.
                wadl.windows.Where(win => !this.excludeWindowHandlers.Contains(win.appWindowHandle)).ToList().ForEach(this.WindowCliList.Add);
            }
        }

        /// <summary>
        /// Turns requests into library calls. Its three events are the only path by which results
        /// reach SharingFeatureBase, and each Raise helper does nothing when no handler is
        /// attached.
        /// </summary>
        private abstract class Mode : IDisposable
        {
            public  enum WillSharingResponseType
            {
                Ack,
                Nack,
            }

            public event Action<VrWillSharingType,WillSharingResponseType, PcWindowForShare> OnWillStartSharingResponsed;

            public event Action<VrWillSharingType, WillSharingResponseType, PcWindowForShare> OnWillStopSharingResponsed;

            public event Action<SharingType> OnSelfSharingTypeChanged;
      

            public abstract void Dispose();

            public abstract void SetRequest(SharingRequest request);

            public abstract void ClearRequest();

            public abstract SharingRequest GetCurrentSharingRequest();

            public abstract void Unshare();

            protected void RaiseOnWillStartSharingResponsed(VrWillSharingType sharingType, WillSharingResponseType responseType, PcWindowForShare shareTarget)
            {
                if(this.OnWillStartSharingResponsed != null)
                {
                    this.OnWillStartSharingResponsed(sharingType, responseType, shareTarget);
                }
            }

            protected void RaiseOnWillStopSharingResponsed(VrWillSharingType sharingType, WillSharingResponseType responseType, PcWindowForShare shareTarget)
            {
                if (this.OnWillStopSharingResponsed != null)
                {
                    this.OnWillStopSharingResponsed(sharingType, responseType, shareTarget);
                }
            }

            protected void RaiseOnSelfSharingTypeChanged(SharingType sharingType)
            {
                if (this.OnSelfSharingTypeChanged != null)
                {
                    this.OnSelfSharingTypeChanged(sharingType);
                }
            }
        }

        /// <summary>
        /// Placeholder used before SetSharingAPIType; every call is a no-op and it never raises
        /// events.
        /// </summary>
        private class NullMode : Mode
        {
            public override void Dispose()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+NullMode#Dispose");
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+NullMode#Dispose");
            }

            public override void SetRequest(SharingRequest request)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+NullMode#SetRequest");
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+NullMode#SetRequest");
            }

            public override void ClearRequest()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+NullMode#ClearRequest");
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+NullMode#ClearRequest");
            }

            public override SharingRequest GetCurrentSharingRequest()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+NullMode#GetCurrentSharingRequest");
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+NullMode#GetCurrentSharingRequest");
                return null;
            }

            public override void Unshare()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+NullMode#Unshare");
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+NullMode#Unshare");
            }
        }

        /// <summary>
        /// Holds the shared state machine. Request is the share being started or running, Next is
        /// one queued share waiting for the current one to end, and Status tracks progress. A newer
        /// SetRequest while busy overwrites Next, so only the latest queued request survives.
        /// </summary>
        private abstract class BaseMode : Mode
        {
            /// <summary>
            /// Idle means nothing is running. Prepare means a start was issued, and PrepareNext
            /// means a stop was issued to make room for Next. Desktop, Document and Ex mirror what
            /// is being shared.
            /// </summary>
            protected enum SharingTask
            {
                Idle,
                Prepare,
                PrepareNext,
                Desktop,
                Document,
                Ex,
            }

            protected object LockObj { get { return this.lockObj; } set { this.lockObj = value; } }
            protected ISharingAPI SharingAPI { get; set; }
            protected SharingTask Status { get { return this.status; } set { this.status = value; } }
            protected SharingRequest Next { get; set; }
            protected SharingRequest Request { get; set; }
   

            private object lockObj = new object();

            private SharingTask status;

            protected CompositeDisposable Disposable { get; }
                = new CompositeDisposable();

            protected BaseMode(ISharingAPI sharingAPI)
            {
                this.SharingAPI = sharingAPI;
            }

            ~BaseMode()
            {
                this.Disposable.Dispose();
            }

            public override void Dispose()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+BaseMode#Dispose");
                this.Disposable.Dispose();
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+BaseMode#Dispose");
            }

            /// <summary>
            /// While busy the request becomes Next and the current share is stopped; the subclass
            /// starts Next when the library reports the none state. When idle the request becomes
            /// Request and starts at once.
            /// </summary>
            public override void SetRequest(SharingRequest request)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+BaseMode#SetRequest");
                lock (this.LockObj)
                {
                    if (this.Status != SharingTask.Idle)
                    {
                        this.Next = request;
                        this.Unshare();
                    }
                    else
                    {
                        this.Request = request;
                        this.Execute();
                    }
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+BaseMode#SetRequest");
            }

            public override void ClearRequest()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+BaseMode#ClearRequest");
                lock (this.lockObj)
                {
                    this.Next = null;
                    this.Request = null;
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+BaseMode#ClearRequest");
            }

            /// <summary>
            /// Read under the mode lock so a caller sees Request as it stood between state changes.
            /// </summary>
            public override SharingRequest GetCurrentSharingRequest()
            {
                lock (this.LockObj)
                {
                    var request = this.Request;
                    Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+BaseMode#GetCurrentSharingRequest ShareType : {0}, ShareTarget : {1}", request?.ShareType, request?.ShareTarget);
                    Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+BaseMode#GetCurrentSharingRequest");

                    return request;
                }
            }

            protected abstract void Execute();
        }
      
        /// <summary>
        /// Talks to the library directly: it reports starts and stops as acknowledged at once, and
        /// moves Status only from the self sharing state stream.
        /// </summary>
        private class OldMode : BaseMode
        {
            public OldMode(ISharingAPI sharingAPI)
                : base(sharingAPI)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+OldMode#OldMode");
                // The Desktop state maps to Desktop, Document to Application and None to Idle;
                // other states leave Status unchanged. Once Idle, a queued Next becomes Request
                // and starts; otherwise Request is cleared.
                this.SharingAPI.SelfSharingStateChanged.Subscribe(state =>
                {
                    lock (this.LockObj)
                    {
                        switch (state.type)
                        {
                            case V5SharingType_tag.VM5SharingType_Desktop:

                                this.Status = SharingTask.Desktop;
                                this.RaiseOnSelfSharingTypeChanged(SharingType.Desktop);
                                break;
                            case V5SharingType_tag.VM5SharingType_Document:
                                this.Status = SharingTask.Document;
                                this.RaiseOnSelfSharingTypeChanged(SharingType.Application);
                                break;
                            case V5SharingType_tag.VM5SharingType_None:
                                this.Status = SharingTask.Idle;
                                this.RaiseOnSelfSharingTypeChanged(SharingType.None);
                                break;
                        }

                        if (this.Status == SharingTask.Idle)
                        {
                            if (this.Next != null)
                            {
                                this.Request = this.Next;
                                this.Next = null;
                                this.Execute();
                            }
                            else
                            {
                                this.Request = null;
                            }
                        }
                    }
                }).AddTo(this.Disposable);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+OldMode#OldMode");
            }

            /// <summary>
            /// Ack is raised before the start call is even queued on the dispatcher, so the Started
            /// event fires without any library confirmation.
            /// </summary>
            protected override void Execute()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+OldMode#Execute");

                lock (this.LockObj)
                {
                    if (this.Request != null)
                    {
                        this.Status = SharingTask.Prepare;
                        this.RaiseOnWillStartSharingResponsed(this.Request.ShareType, WillSharingResponseType.Ack, this.Request.ShareTarget);
                        this.Request.RequestStartSharingAsync();
                    }
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+OldMode#Execute");
            }

            /// <summary>
            /// The stop is reported as acknowledged before RequestStopSharing runs; Request stays
            /// set until the none state arrives.
            /// </summary>
            public override void Unshare()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+OldMode#Unshare");
                lock (this.LockObj)
                {
                    if (this.Request != null)
                    {
                        this.RaiseOnWillStopSharingResponsed(this.Request.ShareType, WillSharingResponseType.Ack, this.Request.ShareTarget);
                        this.Request.RequestStopSharing();
                    }
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+OldMode#Unshare");
            }
        }

        /// <summary>
        /// Negotiates each start and stop by sending a will-start or will-stop request and calling
        /// the library only from its ack handler. Status moves from Prepare to Document, Desktop or
        /// Ex when the library announces this user's own share, and back to Idle on the none state.
        /// </summary>
        private class WhiteboardMode : BaseMode
        {
            public WhiteboardMode(ISharingAPI sharingAPI)
                : base(sharingAPI)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+WhiteboardMode#WhiteboardMode");
                this.selfStartSharingType = new ReactiveProperty<VrWillSharingType>();

                // 現状はIDは内容を特定する必要はなく、送り主、HOSTか自分かだけを区別する必要がある。
                this.SharingAPI.StartSharing.Where(info => info.isSelfShare).Subscribe(info =>
                {
                    lock (this.LockObj)
                    {
                        // Announcements outside Prepare are ignored, so a start that this mode did
                        // not request leaves Status as it is.
                        if (this.Status == SharingTask.Prepare)
                        {
                            switch (info.type)
                            {
                                case VrWillSharingType.VM5WillSharingType_Application:
                                    this.Status = SharingTask.Document;
                                    this.selfStartSharingType.Value = info.type;
                                    break;
                                case VrWillSharingType.VM5WillSharingType_Desktop:
                                    this.Status = SharingTask.Desktop;
                                    this.selfStartSharingType.Value = info.type;
                                    break;
                                case VrWillSharingType.VM5WillSharingType_ExApplication:
                                    this.Status = SharingTask.Ex;
                                    this.selfStartSharingType.Value = info.type;
                                    break;
                            }
                        }
                    }
                }).AddTo(this.Disposable);

                // 共有中
                this.selfStartSharingType.CombineLatest(this.SharingAPI.SelfSharingStateChanged,
                    (type, change) =>
                    {
                        // Emits only after both sources have produced a value, and only when the
                        // announced kind matches the reported state. A Desktop announcement with
                        // the Desktop state gives Desktop; the same announcement with the Document
                        // state gives null, which the Where below drops.
                        SharingType? selfSharingType = null;
                        if (type == VrWillSharingType.VM5WillSharingType_Desktop && change.type == V5SharingType_tag.VM5SharingType_Desktop)
                        {
                            selfSharingType = SharingType.Desktop;
                        }
                        else if (type == VrWillSharingType.VM5WillSharingType_Application && change.type == V5SharingType_tag.VM5SharingType_Document)
                        {
                            selfSharingType = SharingType.Application;
                        }
                        else if (type == VrWillSharingType.VM5WillSharingType_ExApplication && change.type == V5SharingType_tag.VM5SharingType_Document)
                        {
                            selfSharingType = SharingType.ExApplication;
                        }
                        return selfSharingType;
                    }).Where(selfSharingType => selfSharingType.HasValue).Select(selfSharingType => selfSharingType.Value).Subscribe(selfSharingType =>
                {
                    this.RaiseOnSelfSharingTypeChanged(selfSharingType);
                }).AddTo(this.Disposable);

                // 共有終了
                this.SharingAPI.SelfSharingStateChanged.Where(state => state.type == V5SharingType_tag.VM5SharingType_None).Subscribe(state =>
                {
                    // Runs on every none state whatever the current Status; a queued Next becomes
                    // Request, and Execute sends its will-start request.
                    lock (this.LockObj)
                    {
                        this.Status = SharingTask.Idle;

                        this.RaiseOnSelfSharingTypeChanged(SharingType.None);

                        if (this.Next != null)
                        {
                            this.Request = this.Next;
                            this.Next = null;
                            this.Execute();
                        }
                        else
                        {
                            this.Request = null;
                        }
                    }
                }).AddTo(this.Disposable);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+WhiteboardMode#WhiteboardMode");
            }

            /// <summary>
            /// While a request is still queued, it stops the current share instead of starting;
            /// otherwise it sends the will-start request for Request.
            /// </summary>
            protected override void Execute()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+WhiteboardMode#Execute");
                lock (this.LockObj)
                {
                    // Next is normally null here, because the none-state handler clears it before
                    // calling Execute.
                    if (this.Next != null)
                    {
                        this.Status = SharingTask.PrepareNext;
                        this.Unshare();

                    }
                    else if (this.Request != null)
                    {
                        // The Status before Prepare is kept so a refusal or send failure can
                        // restore it; starting from Idle and getting Nack leaves Status Idle and
                        // Request null.
                        var beforeTask = this.Status;
                        this.Status = SharingTask.Prepare;

                        var req = this.Request;
                        // The ack handler raises the Ack start response and queues the library
                        // start on the dispatcher. The nack handler restores Status and clears
                        // Request under the lock before raising Nack.
                        if (!this.SendWillStartSharing(
                            req.ShareType,
                            () =>
                            {
                                this.RaiseOnWillStartSharingResponsed(req.ShareType, WillSharingResponseType.Ack, req.ShareTarget);
                                req.RequestStartSharingAsync();
                            },
                            () =>
                            {
                                lock (this.LockObj)
                                {
                                    this.Status = beforeTask;
                                    this.Request = null;
                                }
                                this.RaiseOnWillStartSharingResponsed(req.ShareType, WillSharingResponseType.Nack, req.ShareTarget);
                            }))
                        {
                            // A false return means the request was not sent, so the same rollback
                            // as a Nack is done here on the spot.
                            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelError, "SharingFeature+WhiteboardMode#Execute SendWillStartSharing() failed");
                            this.Status = beforeTask;
                            this.Request = null;
                            this.RaiseOnWillStartSharingResponsed(req.ShareType, WillSharingResponseType.Nack, req.ShareTarget);
                        }
                    }
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+WhiteboardMode#Execute");
            }

            /// <summary>
            /// Sends a will-stop request for the current share. On ack the stop is reported and the
            /// library stop runs; on nack only the refusal is reported and Request stays set.
            /// Status is not changed here; the none state moves it to Idle.
            /// </summary>
            public override void Unshare()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+WhiteboardMode#Unshare");
                lock (this.LockObj)
                {
                    if (this.Request != null)
                    {
                        var req = this.Request;
                        if (!this.SendWillStopSharing(
                            req.ShareType,
                            () =>
                            {
                                this.RaiseOnWillStopSharingResponsed(req.ShareType, WillSharingResponseType.Ack, req.ShareTarget);
                                req.RequestStopSharing();
                            },
                            () =>
                            {
                                this.RaiseOnWillStopSharingResponsed(req.ShareType, WillSharingResponseType.Nack, req.ShareTarget);
                            }))
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.LogLevelError, "SharingFeature+WhiteboardMode#Unshare SendWillStopSharing() failed");
                            this.Request = null;
                            this.RaiseOnWillStopSharingResponsed(req.ShareType, WillSharingResponseType.Nack, req.ShareTarget);
                        }
                    }
                }
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+WhiteboardMode#Unshare");
            }

            /// <summary>
            /// Logging handlers are attached before the caller's, so each outcome is logged before
            /// it is handled. The overlay cursor flag is read at send time. Returns the API's
            /// result, where false means not sent.
            /// </summary>
            private bool SendWillStartSharing(vrms5cli.VM5WillSharingType_tag shareType, WillStartSharingRequestObject.AckHandler onAck, WillStartSharingRequestObject.NackHandler onNack)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+WhiteboardMode#SendWillStartSharing");

                var startRequest = new WillStartSharingRequestObject();
                startRequest.OnAck += () => { Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "  startRequest.OnAck"); };
                startRequest.OnNack += () => { Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "  startRequest.OnNack"); };
                startRequest.OnAck += onAck;
                startRequest.OnNack += onNack;
                var showCurosor = this.SharingAPI.IsSharingOverlayCursorSendAvailable.Value;
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Call] LibVM5.WillStartSharingRequest type:{0} show Cursor:{1}", shareType, showCurosor);
                var ret = this.SharingAPI.WillStartSharingRequest(startRequest, shareType,showCurosor);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+WhiteboardMode#SendWillStartSharing. result = {0}", ret);
                return ret;
            }

            /// <summary>
            /// Built the same way as SendWillStartSharing, but without a cursor flag.
            /// </summary>
            private bool SendWillStopSharing(VrWillSharingType shareType, WillStopSharingRequestObject.AckHandler onAck, WillStopSharingRequestObject.NackHandler onNack)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+WhiteboardMode#SendWillStopSharing");

                var stopRequest = new WillStopSharingRequestObject();
                stopRequest.OnAck += () => { Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "  stopRequest.OnAck"); };
                stopRequest.OnNack += () => { Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "  stopRequest.OnNack"); };
                stopRequest.OnAck += onAck;
                stopRequest.OnNack += onNack;
                var ret = this.SharingAPI.WillStopSharingRequest(stopRequest, shareType);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+WhiteboardMode#SendWillStopSharing. result = {0}", ret);
                return ret;
            }

            /// <summary>
            /// Kind from the latest own start announcement; it separates Application from
            /// ExApplication, since both report the Document state.
            /// </summary>
            private ReactiveProperty<VrWillSharingType> selfStartSharingType;
        }






        /// <summary>
        /// Fixed description of one share: its kind, its target and the API to call. Starting is
        /// deferred to the dispatcher, while stopping calls the API on the caller's thread.
        /// </summary>
        private abstract class SharingRequest
        {
            protected ISharingAPI SharingAPI { get; private set; }
            public VrWillSharingType ShareType { get; private set; }
            public PcWindowForShare ShareTarget { get; private set; }

            private Dispatcher dispatcher;

            public SharingRequest(Dispatcher dispatcher, ISharingAPI sharingAPI, VrWillSharingType shareType, PcWindowForShare sharTarget)
            {
                this.dispatcher = dispatcher;
                this.SharingAPI = sharingAPI;
                this.ShareType = shareType;
                this.ShareTarget = sharTarget;
            }

            /// <summary>
            /// Asks the library to stop whatever this user shares; ShareType is not used.
            /// </summary>
            public virtual void RequestStopSharing()
            {
                this.SharingAPI.Unshare();
            }

            public void RequestStartSharingAsync()
            {
                // Returns at once; modes call this while holding their lock, and the library call
                // runs when the UI thread picks it up.
                this.dispatcher.BeginInvoke((Action)(() => this.RequestStartSharing()));
            }

            protected abstract void RequestStartSharing();
        }

        private class SharingDesktopRequest : SharingRequest
        {
            /// <summary>
            /// Passed through as the pointing state of the desktop share.
            /// </summary>
            public bool IsPointerEnabled { get; private set; }

            public SharingDesktopRequest(Dispatcher dispatcher, ISharingAPI sharingAPI, PcWindowForShare target, bool isPointerEnabled)
                : base(dispatcher, sharingAPI, VrWillSharingType.VM5WillSharingType_Desktop, target)
            {
                this.IsPointerEnabled = isPointerEnabled;
            }

            protected override void RequestStartSharing()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+SharingDesktopRequest#RequestStartSharing");
                // ShareTarget must carry a V5Desktop; its sysDesktopId names the desktop.
                this.SharingAPI.ShareSysDesktop(this.ShareTarget.V5Desktop.sysDesktopId, this.IsPointerEnabled);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+SharingDesktopRequest#RequestStartSharing");
            }
        }

        private class SharingApplicationRequest : SharingRequest
        {
            public SharingApplicationRequest(Dispatcher dispatcher, ISharingAPI sharingAPI, PcWindowForShare target)
                : base(dispatcher, sharingAPI, VrWillSharingType.VM5WillSharingType_Application, target)
            {
            }

            protected override void RequestStartSharing()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+SharingApplicationRequest#RequestStartSharing");
                // ShareTarget must carry a V5Window; its appWindowId names the window.
                this.SharingAPI.ShareAppWindow(this.ShareTarget.V5Window.appWindowId);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+SharingApplicationRequest#RequestStartSharing");
            }
        }

        private class SharingExApplicationRequest : SharingRequest
        {
            public Size Size { get; private set; }
            public SharingExApplicationRequest(Dispatcher dispatcher, ISharingAPI sharingAPI, Size size, Action onUnshare)
                : base(dispatcher, sharingAPI, VrWillSharingType.VM5WillSharingType_ExApplication, null)
            {
                this.Size = size;
                this.onUnshare = onUnshare;
            }
            private Action onUnshare;
            protected override void RequestStartSharing()
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[In] SharingFeature+SharingExApplicationRequest#RequestStartSharing");
                // Only the dimensions go with the start call; no pixel data is passed here.
                this.SharingAPI.ShareImageData(this.Size.Width, this.Size.Height);
                Logging.Instance.Log(VM5LoggingBase.Level.LogLevelDebug, "[Out] SharingFeature+SharingExApplicationRequest#RequestStartSharing");
            }

            public override void RequestStopSharing()
            {
                // The stop callback runs before the library Unshare, so OnRequestStopExApplication
                // subscribers hear of the stop first.
                if(this.onUnshare != null) this.onUnshare();
                this.SharingAPI.Unshare();
            }
        }
    }
}
