/*
 * Tracks the active whiteboard tool across two modes. View mode and edit mode each remember their
 * own last tool, and CurrentTool mirrors whichever tool was set most recently. ChangeToViewMode
 * and ChangeToEditMode flip InViewMode and restore the remembered tool for that mode; kTOOL_MOVE
 * carries over from one mode to the other only when the mode being left had it selected. The
 * edit-mode setters look up WhiteboardToolProperty flags in two static tables, falling back to the
 * all-false kTOOL_VIEW entry. Every reactive property replays its latest value on subscribe, and
 * all of them are disposed together.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    // EditMode version of WhiteboardToolType
    public struct EditModeToolType
    {
        /// <summary>
        /// The pair of tool and shape tool that ChangeToEditMode returns, so a caller gets both
        /// edit-mode selections at once.
        /// </summary>
        public libvm5wbWrapper.WhiteboardToolType_tag WhiteboardToolType;
        public libvm5wbWrapper.WhiteboardShapeToolType_tag WhiteboardShapeToolType;
        public EditModeToolType(libvm5wbWrapper.WhiteboardToolType_tag whiteboardToolType, libvm5wbWrapper.WhiteboardShapeToolType_tag whiteboardShapeToolType)
        {
            WhiteboardToolType = whiteboardToolType;
            WhiteboardShapeToolType = whiteboardShapeToolType;
        }
    }

    public struct WhiteboardToolProperty
    {
        /// <summary>
        /// The flags are positional in the constructor: HasProperty, HasColor, HasWeight,
        /// HasFontSize. The two tables below depend on this order.
        /// </summary>
        public bool HasProperty;
        public bool HasColor;
        public bool HasWeight;
        public bool HasFontSize;
        public WhiteboardToolProperty(bool hasProperty, bool hasColor, bool hasWeight, bool hasFontSize)
        {
            HasProperty = hasProperty;
            HasColor = hasColor;
            HasWeight = hasWeight;
            HasFontSize = hasFontSize;
        }
    }

    public class WhiteboardToolSetting : IDisposable
    {
        #region Property
        /// <summary>
        /// This owns every reactive property created in the constructor, and Dispose(true) disposes
        /// them together.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable Disposable = new System.Reactive.Disposables.CompositeDisposable();

        // Internal variable for CurrentTool
        private ReactiveProperty<WhiteboardToolType_tag> CurrentToolInternal { get; set; }

        // Current tool that may be changed by any user action
        public ReadOnlyReactiveProperty<WhiteboardToolType_tag> CurrentTool { get; private set; }

        // Flag indicating whether it's in ViewMode
        public ReactiveProperty<bool> InViewMode { get; private set; }

        // Current view mode tool
        public ReactiveProperty<WhiteboardToolType_tag> CurrentViewModeTool { get; private set; }

        // Current edit mode tool
        public ReactiveProperty<WhiteboardToolType_tag> CurrentEditModeTool { get; private set; }

        // Current edit mode shape tool
        public ReactiveProperty<WhiteboardShapeToolType_tag> CurrentEditModeShapeTool { get; private set; }

        // Current edit mode tool property
        public ReactiveProperty<WhiteboardToolProperty> CurrentEditModeToolProperty { get; private set; }

        private ScaleSetting scaleSetting;
        #endregion Property

        #region Public Method
        public WhiteboardToolSetting(ScaleSetting scaleSetting)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.WhiteboardToolSetting()");
            this.scaleSetting = scaleSetting;
            // The internal tool starts at kTOOL_VIEW, which matches InViewMode being true and the
            // view tool being kTOOL_VIEW.
            CurrentToolInternal = new ReactiveProperty<WhiteboardToolType_tag>(WhiteboardToolType_tag.kTOOL_VIEW, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            // ToReadOnlyReactiveProperty subscribes at once. Because the source replays its latest
            // value on subscribe, the kTOOL_OBJECT initial value is immediately replaced by
            // kTOOL_VIEW.
            CurrentTool = CurrentToolInternal.ToReadOnlyReactiveProperty(WhiteboardToolType_tag.kTOOL_OBJECT, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);

            InViewMode = new ReactiveProperty<bool>(true, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            CurrentViewModeTool = new ReactiveProperty<WhiteboardToolType_tag>(WhiteboardToolType_tag.kTOOL_VIEW, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            // The edit tool also starts at kTOOL_VIEW. On the first ChangeToEditMode this becomes
            // kTOOL_OBJECT.
            CurrentEditModeTool = new ReactiveProperty<WhiteboardToolType_tag>(WhiteboardToolType_tag.kTOOL_VIEW, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            CurrentEditModeShapeTool = new ReactiveProperty<WhiteboardShapeToolType_tag>(WhiteboardShapeToolType_tag.kSHAPETOOL_ERASER, ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            // ToolPropertyDict is declared further down, but as a static field it is initialized
            // before any instance constructor runs, so this lookup finds the all-false kTOOL_VIEW
            // entry.
            CurrentEditModeToolProperty = new ReactiveProperty<WhiteboardToolProperty>(ToolPropertyDict[WhiteboardToolType_tag.kTOOL_VIEW], ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                .AddTo(Disposable);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.WhiteboardToolSetting()");
        }

        ~WhiteboardToolSetting()
        {
            // This releases nothing; only Dispose() disposes the reactive properties.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing == true)
            {
                Disposable.Dispose();
            }
        }

        public WhiteboardToolType_tag Set(WhiteboardToolType_tag tool)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.Set()");
            // Set changes only CurrentTool; the per-mode tools, InViewMode and the property flags
            // stay as they are. The next mode change or mode setter therefore overwrites this
            // value.
            CurrentToolInternal.Value = tool;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.Set()");
            return tool;
        }

        // Change to ViewMode.
        public WhiteboardToolType_tag ChangeToViewMode()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.ChangeToViewMode()");
            // The method starts from the remembered view tool. Move mode follows the edit tool.
            // For example, with view=kTOOL_OBJECT and edit=kTOOL_MOVE the result is kTOOL_MOVE,
            // while with view=kTOOL_MOVE and edit=kTOOL_OBJECT it falls back to kTOOL_VIEW.
            var tool = CurrentViewModeTool.Value;
            if (CurrentEditModeTool.Value == WhiteboardToolType_tag.kTOOL_MOVE) // Alternate move mode.
            {
                tool = WhiteboardToolType_tag.kTOOL_MOVE;
            }
            if (tool == WhiteboardToolType_tag.kTOOL_MOVE && CurrentEditModeTool.Value != WhiteboardToolType_tag.kTOOL_MOVE)
            {
                tool = WhiteboardToolType_tag.kTOOL_VIEW; // Leave move mode.
            }

            // Passing onOffMode=false stops the toggle from turning the restored tool off. The
            // tool is updated before InViewMode, so InViewMode subscribers already see the new
            // CurrentTool.
            SetViewModeTool(tool, false);
            InViewMode.Value = true;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.ChangeToViewMode()");
            return CurrentToolInternal.Value;
        }

        // Change to EditMode.
        public EditModeToolType ChangeToEditMode()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.ChangeToEditMode()");
            // This mirrors ChangeToViewMode with the modes swapped, then maps kTOOL_VIEW to
            // kTOOL_OBJECT. On first entry, edit=kTOOL_VIEW and view=kTOOL_VIEW, which becomes
            // kTOOL_VIEW and then kTOOL_OBJECT.
            var tool = CurrentEditModeTool.Value;
            if (CurrentViewModeTool.Value == WhiteboardToolType_tag.kTOOL_MOVE) // Alternate move mode.
            {
                tool = WhiteboardToolType_tag.kTOOL_MOVE;
            }
            if (tool == WhiteboardToolType_tag.kTOOL_MOVE && CurrentViewModeTool.Value != WhiteboardToolType_tag.kTOOL_MOVE)
            {
                tool = WhiteboardToolType_tag.kTOOL_VIEW; // Leave move mode.
            }
            if (tool == WhiteboardToolType_tag.kTOOL_VIEW)
            {
                tool = WhiteboardToolType_tag.kTOOL_OBJECT; // Default edit mode.
            }
            // For kTOOL_TEXT_EDIT no setter runs, so CurrentTool and the property flags keep their
            // current values while the return value still reports kTOOL_TEXT_EDIT.
            if (tool != WhiteboardToolType_tag.kTOOL_TEXT_EDIT)
            {
                SetEditModeTool(tool);
            }
            InViewMode.Value = false;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.ChangeToEditMode()");
            // The shape tool is not changed by the mode switch; the last value set is returned.
            return new EditModeToolType(tool, CurrentEditModeShapeTool.Value);
        }

        // Set view mode tool.
        public WhiteboardToolType_tag SetViewModeTool(WhiteboardToolType_tag tool, bool onOffMode)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.SetViewModeTool()");
            // When onOffMode is true, choosing the active view tool again turns it off. For
            // example, with view=kTOOL_MOVE, SetViewModeTool(kTOOL_MOVE, true) yields kTOOL_VIEW.
            if (onOffMode == true && tool == CurrentViewModeTool.Value)
            {
                tool = WhiteboardToolType_tag.kTOOL_VIEW; // Toggle off.
            }
            CurrentViewModeTool.Value = tool;

            // The value is copied after CurrentViewModeTool is set, so CurrentViewModeTool
            // subscribers are notified before CurrentTool changes.
            CurrentToolInternal.Value = CurrentViewModeTool.Value;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.SetViewModeTool()");
            return tool;
        }

        // Set edit mode tool.
        public WhiteboardToolType_tag SetEditModeTool(WhiteboardToolType_tag tool)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.SetEditModeToolCore()");
            // InViewMode is not checked, so calling this while in view mode still switches
            // CurrentTool to the edit tool.
            CurrentEditModeTool.Value = tool;

            CurrentToolInternal.Value = CurrentEditModeTool.Value;

            // Tools absent from the table, such as kTOOL_TEXT_EDIT, get the all-false flags of the
            // kTOOL_VIEW entry.
            WhiteboardToolProperty toolProperty = ToolPropertyDict[WhiteboardToolType_tag.kTOOL_VIEW];
            if (ToolPropertyDict.ContainsKey(tool) == true)
            {
                toolProperty = ToolPropertyDict[tool];
            }
            CurrentEditModeToolProperty.Value = toolProperty;

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.SetEditModeToolCore()");
            return tool;
        }

        // Set edit mode shape tool.
        public WhiteboardShapeToolType_tag SetEditModeTool(WhiteboardShapeToolType_tag tool)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] WhiteboardToolSetting.SetEditModeTool()");
            // Only the shape tool and the flags change here; CurrentEditModeTool and CurrentTool
            // keep their values. A later SetEditModeTool(tool) call, including one made by
            // ChangeToEditMode, replaces these flags with that tool's entry.
            CurrentEditModeShapeTool.Value = tool;
            // Shape tools missing from ShapeToolPropertyDict fall back to the all-false kTOOL_VIEW
            // flags.
            WhiteboardToolProperty toolProperty = ToolPropertyDict[WhiteboardToolType_tag.kTOOL_VIEW];
            if (ShapeToolPropertyDict.ContainsKey(tool) == true)
            {
                toolProperty = ShapeToolPropertyDict[tool];
            }
            CurrentEditModeToolProperty.Value = toolProperty;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] WhiteboardToolSetting.SetEditModeTool()");
            return tool;
        }
        #endregion Public Method

        #region Private Variable
        /// <summary>
        /// The kTOOL_VIEW entry must stay in this table because several methods index it directly.
        /// For example, kTOOL_TEXT has property, color and font size but no weight, while
        /// kTOOL_OBJECT has property, color and weight.
        /// </summary>
        private static readonly Dictionary<libvm5wbWrapper.WhiteboardToolType_tag, WhiteboardToolProperty> ToolPropertyDict = new Dictionary<libvm5wbWrapper.WhiteboardToolType_tag, WhiteboardToolProperty>()
        {
            { WhiteboardToolType_tag.kTOOL_OBJECT, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardToolType_tag.kTOOL_SHAPE, new WhiteboardToolProperty(false, false, false, false) },
            { WhiteboardToolType_tag.kTOOL_MOVE, new WhiteboardToolProperty(false, false, false, false) },
            { WhiteboardToolType_tag.kTOOL_VIEW, new WhiteboardToolProperty(false, false, false, false) },
            { WhiteboardToolType_tag.kTOOL_TEXT, new WhiteboardToolProperty(true, true, false, true) }
        };

        /// <summary>
        /// The eraser, highlighter and pointer tools expose property and color only. The drawing
        /// and paste shapes add weight. No shape tool exposes font size.
        /// </summary>
        private static readonly Dictionary<libvm5wbWrapper.WhiteboardShapeToolType_tag, WhiteboardToolProperty> ShapeToolPropertyDict = new Dictionary<libvm5wbWrapper.WhiteboardShapeToolType_tag, WhiteboardToolProperty>()
        {
            { WhiteboardShapeToolType_tag.kSHAPETOOL_ERASER, new WhiteboardToolProperty(true, true, false, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_HIGHLIGHTER, new WhiteboardToolProperty(true, true, false, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_LASERPOINTER, new WhiteboardToolProperty(true, true, false, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_TELEPOINTER, new WhiteboardToolProperty(true, true, false, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_PEN, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_LINE, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_RECT, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_ELLIPSE, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_PASTE, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.kSHAPETOOL_TRIANGLE, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolCircle, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolSquare, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolTriangle, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolStar, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolStarWire, new WhiteboardToolProperty(true, true, true, false) },
            { WhiteboardShapeToolType_tag.WBShapeToolXWire, new WhiteboardToolProperty(true, true, true, false) }
        };
        #endregion Private Variable

    }
}
