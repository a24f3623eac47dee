/*
 * Decides which screen areas (whiteboard, video, chat) are shown and which layout Definition each
 * gets. Callers change six private inputs only through the Set methods, and the visibility setters
 * refuse any change that would leave whiteboard, video and chat all hidden. The constructor
 * derives the public read-only properties from those inputs. The four area flags follow single
 * inputs. The two definition sets combine all six inputs through MargedSettings, reduce them to a
 * flags key and look that key up in a static table. Every derived property is added to one
 * CompositeDisposable, so Dispose stops all of them at once.
 */
using System;
using System.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;
using V5LiteCommon;

namespace V5Lite.Layout
{
    public class Coordinator : IDisposable
    {
        /// <summary>
        /// Each flag mirrors its input with DistinctUntilChanged, so subscribers hear only real
        /// changes.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> WhiteboardAreaIsOn { get; private set; }
        public ReadOnlyReactiveProperty<bool> VideoAreaIsOn { get; private set; }
        public ReadOnlyReactiveProperty<bool> VisualContentAreaIsOn { get; private set; }
        public ReadOnlyReactiveProperty<bool> ChatAreaIsOn { get; private set; }

        /// <summary>
        /// Written only by the Set methods; read by MargedSettings and by the area flags.
        /// </summary>
        private ReactiveProperty<bool> VideoVisibility { get; set; }
        private ReactiveProperty<bool> WhiteboardVisibility { get; set; }
        private ReactiveProperty<bool> ChatVisibility { get; set; }
        private ReactiveProperty<WindowSize> Size { get; set; }
        private ReactiveProperty<Orientation> VisualContentOrientation { get; set; }
        private ReactiveProperty<int> VideoCount { get; set; }

        public ReadOnlyReactiveProperty<ContentsBaseAreaDefinitionSet> CurrentContentsBaseAreaDefinitionSet { get; set; }
        public ReadOnlyReactiveProperty<VisualContentAreaDefinitionSet> CurrentVisualContentAreaDefinitionSet { get; set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public Coordinator()
        {
            // Only RaiseLatestValueOnSubscribe is set, not DistinctUntilChanged, so assigning an
            // unchanged value still notifies. The replay on subscribe lets CombineLatest emit at
            // once, since it waits for one value from every source. The defaults show only video,
            // in a Normal, Horizontal layout with a video count of 0.
            WhiteboardVisibility = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            VideoVisibility = new ReactiveProperty<bool>(true, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            ChatVisibility = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Size = new ReactiveProperty<WindowSize>(WindowSize.Normal, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            VisualContentOrientation = new ReactiveProperty<Orientation>(Orientation.Horizontal, ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            VideoCount = new ReactiveProperty<int>(0, ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            WhiteboardAreaIsOn = WhiteboardVisibility
                .Do(w => Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator WhiteboardAreaIsOn : {0}", new object[] { w }))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            VideoAreaIsOn = VideoVisibility
                .Do(v => Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator VideoAreaIsOn : {0}", new object[] { v }))
                .ToReadOnlyReactiveProperty(true, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            // ORs the two flags, which are already distinct. CombineLatest needs both flags to
            // have emitted, and their replay-on-subscribe mode provides that immediately. The
            // false seed is only the value before the first combined result.
            VisualContentAreaIsOn = WhiteboardAreaIsOn
                .CombineLatest(VideoAreaIsOn, (wb, v) => wb | v)
                .Do(wv => Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator VisualContentAreaIsOn : {0}", new object[] { wv }))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            ChatAreaIsOn = ChatVisibility
                .Do(c => Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator ChatAreaIsOn : {0}", new object[] { c }))
                .ToReadOnlyReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            // Base-area key: VISUAL_CONTENT_IS_ENABLED when whiteboard or video shows, plus
            // CHAT_IS_ENABLED under the rule below. Example: with chat and video on in a Narrow
            // window, the key is VISUAL_CONTENT_IS_ENABLED, so video fills the base and chat is
            // collapsed. With the same inputs in Normal, both flags are set, giving video left and
            // chat right. BLANK has no table entry, so the Where drops it and the previous set
            // stays. The seed matches the default inputs.
            CurrentContentsBaseAreaDefinitionSet = MargedSettings()
                .Select(settings =>
                {
                    var state = ContentsBaseAreaStates.BLANK;
                    bool visualContentIsOn = settings.WhiteboardVisibility || settings.VideoVisibility;
                    if (visualContentIsOn)
                    {
                        state |= ContentsBaseAreaStates.VISUAL_CONTENT_IS_ENABLED;
                    }
                    if (settings.ChatVisibility)
                    {
                        // In Normal size chat always takes its place. In Narrow, chat is dropped
                        // only when visual content is there to take the space.
                        if (settings.Size == WindowSize.Normal || !visualContentIsOn)
                        {
                            state |= ContentsBaseAreaStates.CHAT_IS_ENABLED;
                        }
                    }
                    return state;
                })
                .Where(key => baseAreaDefinitionSetTable.ContainsKey(key))
                .Do(key => Logging.Instance.Log(VM5LoggingBase.Level.Info, "CurrentContentsBaseAreaDefinitionSet is changed. {0}", new object[] { key }))
                .Select(key => baseAreaDefinitionSetTable[key])
                .ToReadOnlyReactiveProperty(
                    baseAreaDefinitionSetTable[ContentsBaseAreaStates.VISUAL_CONTENT_IS_ENABLED],
                    ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            // Visual-area key built from the same snapshot. Example: whiteboard and video on,
            // count 0, Vertical gives WHITEBOARD_IS_ENABLED | VIRTICAL_LAYOUT (6), so the
            // whiteboard fills and video is collapsed. With count 2 the key is 7: whiteboard on
            // top, video at the bottom. Key VIRTICAL_LAYOUT alone (4: nothing shown, vertical) has
            // no entry, so the Where drops it and the last set is kept.
            CurrentVisualContentAreaDefinitionSet = MargedSettings()
                .Select(settings =>
                {
                    var state = VisualContentAreaStates.BLANK;
                    // Beside the whiteboard, video gets space only when at least one video is
                    // counted.
                    if (settings.WhiteboardVisibility && settings.VideoVisibility && settings.VideoCount > 0)
                    {
                        state |= VisualContentAreaStates.VIDEO_IS_ENABLED;
                    }
                    // With the whiteboard hidden, video is enabled whatever VideoCount is, so a
                    // count of 0 still gives the full-fill video set.
                    if (!settings.WhiteboardVisibility && settings.VideoVisibility)
                    {
                        state |= VisualContentAreaStates.VIDEO_IS_ENABLED;
                    }
                    if (settings.WhiteboardVisibility)
                    {
                        state |= VisualContentAreaStates.WHITEBOARD_IS_ENABLED;
                    }
                    if (settings.Orientation == Orientation.Vertical)
                    {
                        state |= VisualContentAreaStates.VIRTICAL_LAYOUT;
                    }
                    return state;
                })
                .Where(key => visualContentAreaDefinisionSetTable.ContainsKey(key))
                .Do(key => Logging.Instance.Log(VM5LoggingBase.Level.Info, "CurrentVisualContentAreaDefinitionSet is changed. {0}", new object[] { key }))
                .Select(key => visualContentAreaDefinisionSetTable[key])
                .ToReadOnlyReactiveProperty(
                    visualContentAreaDefinisionSetTable[VisualContentAreaStates.VIDEO_IS_ENABLED],
                    ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
        }

        /// <summary>
        /// Dispose(false) does no work here; only an explicit Dispose() releases the subscriptions.
        /// </summary>
        ~Coordinator()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposing the CompositeDisposable ends every derived property subscription created in
        /// the constructor.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        public void SetVideoVisibility(bool visible)
        {
            // Operator precedence makes this (whiteboard | visible) || chat. The change applies
            // unless it would leave all three areas hidden; a refused call is ignored without
            // logging. Example: with only video on, SetVideoVisibility(false) evaluates to false,
            // so video stays on.
            if (WhiteboardVisibility.Value | visible || ChatVisibility.Value)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetVideoVisibility({0})", new object[] { visible });
                VideoVisibility.Value = visible;
            }
        }

        public void SetVideoState(bool visible, Orientation orientation)
        {
            // Orientation is set even when the visibility change is refused. The two assignments
            // each push a separate combined emission, so subscribers may briefly see the layout
            // between them.
            SetVideoVisibility(visible);
            SetVisualContentOrientation(orientation);
        }

        public void SetWhiteboardVisibility(bool visible)
        {
            // Same guard as SetVideoVisibility: hiding the whiteboard is ignored while video and
            // chat are both hidden.
            if (visible || VideoVisibility.Value || ChatVisibility.Value)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetWhiteboardVisibility({0})", new object[] { visible });
                WhiteboardVisibility.Value = visible;
            }
        }

        public void SetWhiteboardState(bool visible, Orientation orientation)
        {
            // Same two-step update as SetVideoState, applied to the whiteboard.
            SetWhiteboardVisibility(visible);
            SetVisualContentOrientation(orientation);
        }

        public void SetChatVisibility(bool visible)
        {
            // Same guard: chat can be hidden only while whiteboard or video stays shown.
            if ((WhiteboardVisibility.Value || VideoVisibility.Value) | visible)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetChatVisibility({0})", new object[] { visible });
                ChatVisibility.Value = visible;
            }
        }

        /// <summary>
        /// No guard; Narrow only changes whether chat shares the base area with visual content.
        /// </summary>
        public void SetWindowSize(WindowSize size)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetWindowSize({0})", new object[] { size });
            Size.Value = size;
        }

        public void SetVisualContentOrientation(Orientation orientation)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetVisualContentOrientation({0})", new object[] { orientation });
            VisualContentOrientation.Value = orientation;
        }

        /// <summary>
        /// Any int is accepted. The count is only tested for &gt; 0 when whiteboard and video are
        /// both shown, so a negative count acts like 0.
        /// </summary>
        public void SetVideoCount(int count)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "Layout.Coordinator#SetVideoCount({0})", new object[] { count });
            VideoCount.Value = count;
        }

        /// <summary>
        /// Emits an AreaLayoutSettings snapshot whenever any input is assigned, once all six have
        /// values (immediately, given replay on subscribe). Publish().RefCount() gives every
        /// subscriber to the returned observable one shared upstream subscription and one set of
        /// Debug logs. Each call builds its own chain, so the constructor's two calls log
        /// separately.
        /// </summary>
        private IObservable<AreaLayoutSettings> MargedSettings()
        {
            return Observable.CombineLatest(
                    WhiteboardVisibility,
                    VideoVisibility,
                    ChatVisibility,
                    Size,
                    VisualContentOrientation,
                    VideoCount,
                    (w, v, c, s, o, vc) => new AreaLayoutSettings(w, v, c, s, o, vc))
                .Do(settings =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings WhiteboardVisibility : {0}", new object[] { settings.WhiteboardVisibility });
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings VideoVisibility : {0}", new object[] { settings.VideoVisibility });
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings ChatVisibility : {0}", new object[] { settings.ChatVisibility });
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings Size : {0}", new object[] { settings.Size });
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings Orientation : {0}", new object[] { settings.Orientation });
                    Logging.Instance.Log(VM5LoggingBase.Level.Debug, "Coordinator#MargedSettings VideoCount : {0}", new object[] { settings.VideoCount });
                })
                .Publish()
                .RefCount();
        }

        // ---------------------------------------- #Area Behavior Setting#
        #region #Area Behavior Setting#
        // ---------------------------------------- #Coordinate#
        #region #Coordinate#
        // ---------------------------------------- #Area Built-in#
        #region #Area Built-in#
        // ---------- #CONTENTS_BASE_AREA#
        #region #CONTENTS_BASE_AREA#
        private static readonly Definition Collapsed = new Definition(0, 0, 0, 0, false);
        /// <summary>
        /// Used only in baseAreaDefinitionSetTable. FullFill goes to whichever of video or chat is
        /// alone. Left goes to video and Right to chat when both share the base area.
        /// </summary>
        private static readonly Definition BaseAreaFullFill = new Definition(0, 2, 1, 1, true);
        private static readonly Definition BaseAreaLeft = new Definition(0, 1, 1, 1, true);
        private static readonly Definition BaseAreaRight = new Definition(1, 1, 1, 1, true);
        #endregion // #CONTENTS_BASE_AREA#
        // ---------- #VISUAL_CONTENT_AREA#
        #region #VISUAL_CONTENT_AREA#
        private static readonly Definition VisualContentAreaFullFill = new Definition(0, 2, 0, 2, true);
        /// <summary>
        /// Used only in visualContentAreaDefinisionSetTable. FullFill is used when just one of
        /// whiteboard or video shows; Left/Right place whiteboard and video side by side when
        /// Horizontal, Top/Bottom stack them when Vertical. Collapsed fills the unused slot, and in
        /// the single-content entries orientation changes nothing.
        /// </summary>
        private static readonly Definition VisualContentAreaLeft = new Definition(0, 1, 0, 2, true);
        private static readonly Definition VisualContentAreaRight = new Definition(1, 1, 0, 2, true);
        private static readonly Definition VisualContentAreaTop = new Definition(0, 2, 0, 1, true);
        private static readonly Definition VisualContentAreaBottom = new Definition(0, 2, 1, 1, true);
        #endregion // #VISUAL_CONTENT_AREA#
        #endregion // #Area Built-in#
        // ---------------------------------------- #Area Layout By State#
        #region #Area Layout By State#
        // ---------- #CONTENTS_BASE_AREA#
        #region #CONTENTS_BASE_AREA#
        private static Dictionary<ContentsBaseAreaStates, ContentsBaseAreaDefinitionSet> baseAreaDefinitionSetTable
            = new Dictionary<ContentsBaseAreaStates, ContentsBaseAreaDefinitionSet>
            {
                // Chat:Enabled
                {
                    ContentsBaseAreaStates.CHAT_IS_ENABLED,
                    new ContentsBaseAreaDefinitionSet(
                        videoDefinition:      Collapsed,
                        chatDefinition:       BaseAreaFullFill
                    )
                },
                // VisualContent:Enabled
                {
                    ContentsBaseAreaStates.VISUAL_CONTENT_IS_ENABLED,
                    new ContentsBaseAreaDefinitionSet(
                        videoDefinition:      BaseAreaFullFill,
                        chatDefinition:       Collapsed
                    )
                },
                // Chat:Enabled,VisualContent:Enabled
                {
                    ContentsBaseAreaStates.CHAT_IS_ENABLED | ContentsBaseAreaStates.VISUAL_CONTENT_IS_ENABLED,
                    new ContentsBaseAreaDefinitionSet(
                        videoDefinition:      BaseAreaLeft,
                        chatDefinition:       BaseAreaRight
                    )
                }
            }; // Dictionary<ContentsBaseAreaStates, ContentsBaseAreaDefinitionSet> baseAreaDefinitionSetTable
        #endregion // #CONTENTS_BASE_AREA#
        // ---------- #VISUAL_CONTENT_AREA#
        #region #VISUAL_CONTENT_AREA#
        private static Dictionary<VisualContentAreaStates, VisualContentAreaDefinitionSet> visualContentAreaDefinisionSetTable
            = new Dictionary<VisualContentAreaStates, VisualContentAreaDefinitionSet>
            {
                // Empty
                {
                    VisualContentAreaStates.BLANK,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: Collapsed,
                        videoDefinition:      Collapsed
                    )
                },
                // Whiteboard:Enabled
                {
                    VisualContentAreaStates.WHITEBOARD_IS_ENABLED,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: VisualContentAreaFullFill,
                        videoDefinition:      Collapsed
                    )
                },
                // Whiteboard:Enabled,Virtical
                {
                    VisualContentAreaStates.WHITEBOARD_IS_ENABLED | VisualContentAreaStates.VIRTICAL_LAYOUT,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: VisualContentAreaFullFill,
                        videoDefinition:      Collapsed
                    )
                },
                // Video:Enabled
                {
                    VisualContentAreaStates.VIDEO_IS_ENABLED,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: Collapsed,
                        videoDefinition:      VisualContentAreaFullFill
                    )
                },
                // Video:Enabled,Virtical
                {
                    VisualContentAreaStates.VIDEO_IS_ENABLED | VisualContentAreaStates.VIRTICAL_LAYOUT,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: Collapsed,
                        videoDefinition:      VisualContentAreaFullFill
                    )
                },
                // Video:Enabled,Whiteboard:Enabled
                {
                    VisualContentAreaStates.VIDEO_IS_ENABLED | VisualContentAreaStates.WHITEBOARD_IS_ENABLED,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: VisualContentAreaLeft,
                        videoDefinition:      VisualContentAreaRight
                    )
                },
                // Video:Enabled,Whiteboard:Enabled,Virtical
                {
                    VisualContentAreaStates.VIDEO_IS_ENABLED | VisualContentAreaStates.WHITEBOARD_IS_ENABLED | VisualContentAreaStates.VIRTICAL_LAYOUT,
                    new VisualContentAreaDefinitionSet(
                        whiteboardDefinition: VisualContentAreaTop,
                        videoDefinition:      VisualContentAreaBottom
                    )
                }
            }; // Dictionary<VisualContentAreaStates, VisualContentAreaDefinitionSet> visualContentAreaDefinisionSetTable
        #endregion // #VISUAL_CONTENT_AREA#
        #endregion // #Area Layout By State#
        #endregion // #Coordinate#
        #endregion // #Area Behavior Setting#

        /// <summary>
        /// Immutable snapshot of the six inputs, built for each CombineLatest emission so both key
        /// computations read one consistent set of values.
        /// </summary>
        private class AreaLayoutSettings
        {
            public bool WhiteboardVisibility { get; private set; }
            public bool VideoVisibility { get; private set; }
            public bool ChatVisibility { get; private set; }
            public Coordinator.WindowSize Size { get; private set; }
            public Coordinator.Orientation Orientation { get; private set; }
            public int VideoCount { get; private set; }

            public AreaLayoutSettings(bool whiteboardVisibility, bool videoVisibility, bool chatVisibility, Coordinator.WindowSize windowSize, Coordinator.Orientation orientation, int videoCount)
            {
                WhiteboardVisibility = whiteboardVisibility;
                VideoVisibility = videoVisibility;
                ChatVisibility = chatVisibility;
                Size = windowSize;
                this.Orientation = orientation;
                VideoCount = videoCount;
            }
        }

        /// <summary>
        /// Flags key of the base-area table; of its four combinations only BLANK has no entry.
        /// </summary>
        [Flags]
        private enum ContentsBaseAreaStates
        {
            BLANK = 0,
            CHAT_IS_ENABLED = 1,
            VISUAL_CONTENT_IS_ENABLED = 2,
        }

        /// <summary>
        /// Portrait and Landscape are aliases with the same values as Vertical and Horizontal. They
        /// compare equal, so Portrait passes the Vertical check.
        /// </summary>
        public enum Orientation
        {
            Vertical = 0,
            Horizontal = 1,
            Portrait = Vertical,
            Landscape = Horizontal,
        }

        /// <summary>
        /// Powers of two, so every combination is a distinct key from 0 to 7; the table has entries
        /// for all of them except VIRTICAL_LAYOUT alone (4).
        /// </summary>
        [Flags]
        private enum VisualContentAreaStates
        {
            BLANK = 0,
            VIDEO_IS_ENABLED = 1,
            WHITEBOARD_IS_ENABLED = 2,
            VIRTICAL_LAYOUT = 4,
        }

        /// <summary>
        /// Narrow makes chat give way whenever visual content shows; Normal lets chat and visual
        /// content share the base area.
        /// </summary>
        public enum WindowSize
        {
            Normal = 0,
            Narrow = 1,
        }
    } // class Coordinator
} // namespace V5Lite.Layout
