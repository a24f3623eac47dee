/*
 * Drives the whiteboard sharing panel. It exposes the whiteboard feature's document list,
 * selection and commands to the view, and derives one start/stop share button from them. The
 * selection is kept in two-way sync with the feature's own SelectedItem. WithStatus lets the
 * derived button state react to status changes of the selected document as well as to selection
 * changes. IsWhiteboardBeginShare decides both the button text and which feature command the
 * button runs, while IsWhiteboardShareButtonEnabled, combined with it, picks the button style.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using V5LiteCommon;
using libvm5wbWrapper;


using V5Lite.Models;

namespace V5Lite
{
	public class ShareWhiteBoardGridVM : IDisposable
	{
		private RXLibVM5 rxLibVM5;

		public ReadOnlyReactiveProperty<bool> IsAddDocumentButtonEnabled { get; private set; }

		public ReactiveCommand BeginToBlankButtonCommand { get; private set; }

		public ReactiveCommand AddDocumentButtonCommand { get; private set; }

		/// <summary>
		/// How to add a document, chosen after the add button (DocumentAddMethodSelectorGrid).
		/// </summary>
		public ReactiveProperty<WhiteboardFeature.RequestResultType> AddDocumentRequestResult { get; private set; }

		public ReactiveCommand WhiteboardShareButtonCommand { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsWhiteboardShareButtonEnabled { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsWhiteboardBeginShare { get; private set; }


		public ReadOnlyReactiveProperty<bool> IsWhiteBoardListEmpty { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsShareWhiteboard { get; private set; }
		public ReactiveProperty<string> WhiteboardShareButtonText { get; private set; }


		public ReactiveCollection<WhiteboardFeature.WhiteBoardListItem> WhiteBoardList { get; private set; }

		public ReactiveProperty<WhiteboardFeature.WhiteBoardListItem> SelectedItem { get; private set; }

		public ReactiveProperty<string> WhiteboardShareButtonStyleName { get; private set; }

		public ReadOnlyReactiveProperty<bool> PreviewIsVisible { get; private set; }

		private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ShareWhiteBoardGridVM(RXLibVM5 rxLibVM5)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] ShareWhiteBoardGridVM");
			this.rxLibVM5 = rxLibVM5;

			// The add-document button is enabled when either whiteboard permission is true.
			// CombineLatest emits only after both permission streams have produced a value.
			IsAddDocumentButtonEnabled = this.rxLibVM5.PermissionFeature.IsWhiteboardDocumentConvertEnabled
				.CombineLatest(
					this.rxLibVM5.PermissionFeature.IsWhiteboardPortalStorageUsable,(WhiteBoardDocumentConvert, PortalStorageUsable) => WhiteBoardDocumentConvert | PortalStorageUsable)
				.ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default);

			WhiteboardShareButtonStyleName = new ReactiveProperty<string>("GrayButton", mode: ReactivePropertyMode.Default).AddTo(Disposable);

			// These handlers only log the outcome of publishing and unpublishing a document.
			this.rxLibVM5.V5WBLibrary.OnPublishDocumentSuccess += () =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ShareWhiteBoardGridVM OnPublishDocumentSuccess");
			};
			this.rxLibVM5.V5WBLibrary.OnPublishDocumentFailed += () =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Error, "  ShareWhiteBoardGridVM OnPublishDocumentFailed");
			};
			this.rxLibVM5.V5WBLibrary.OnUnpublishDocumentSuccess += () =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ShareWhiteBoardGridVM OnUnpublishDocumentSuccess");
			};
			this.rxLibVM5.V5WBLibrary.OnUnpublishDocumentFailed += () =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Error, "  ShareWhiteBoardGridVM OnUnpublishDocumentFailed");
			};

			IsWhiteBoardListEmpty = this.rxLibVM5.WhiteboardFeature.IsWhiteBoardListEmpty;
			WhiteboardShareButtonText = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.WHITEBOARD_BEGIN_SHARING_BUTTON_TEXT, mode: ReactivePropertyMode.Default).AddTo(Disposable);

			IsShareWhiteboard = this.rxLibVM5.WhiteboardFeature.IsShareWhiteboard.ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default);
			IsShareWhiteboard.Subscribe(x =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ShareWhiteBoardGridVM IsShareWhiteboard {0}", x);
			});

			// The blank-sheet and add-document commands are the feature's own instances, so
			// executing them runs the feature's handlers. This class adds only an analytics event
			// to the blank-sheet one.
			this.BeginToBlankButtonCommand = this.rxLibVM5.WhiteboardFeature.BeginToBlankRequestCommand;
			this.AddDocumentButtonCommand = this.rxLibVM5.WhiteboardFeature.HotListAddDocumentRequestCommand;
			this.AddDocumentRequestResult = this.rxLibVM5.WhiteboardFeature.AddDocumentRequestResult;
			this.WhiteboardShareButtonCommand = new ReactiveCommand();

			BeginToBlankButtonCommand.Subscribe(_ =>
			{
				rxLibVM5.AmplitudeManager.SetEventType("Share - WB_Start Drawing on a Blank Sheet");
			});

			WhiteBoardList = this.rxLibVM5.WhiteboardFeature.WhiteBoardList;

			// Two-way bound to the Value of the feature's SelectedItem, so a choice made in this
			// grid and one made through the feature stay the same.
			this.SelectedItem = this.rxLibVM5.WhiteboardFeature.SelectedItem.ToReactivePropertyAsSynchronized(x => x.Value, mode: ReactivePropertyMode.Default).AddTo(Disposable);

			//　ツールバーボタンの表示文字切替
			IsWhiteboardBeginShare = IsShareWhiteboard
				.CombineLatest(
					WithStatus(SelectedItem),(isShare, selected) => (isShare == false) || ((selected != null) && (selected.Status.Value == WBHotDocumentState_tag.DOCUMENT_STATE_UPLOADED)))
				.ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default);
			// Begin mode holds when no whiteboard is shared, or when the selected document's
			// status is uploaded. So, while sharing, selecting another uploaded document offers to
			// start sharing it rather than stop. A selected document that is still publishing, or
			// no selection while sharing, gives end mode.
			IsWhiteboardBeginShare.Subscribe(x =>
			{
				if (x)
				{
					// 共有開始モード
					WhiteboardShareButtonText.Value = V5LiteCommon.Properties.Resources.WHITEBOARD_BEGIN_SHARING_BUTTON_TEXT;
				}
				else
				{
					// 共有終了モード
					WhiteboardShareButtonText.Value = V5LiteCommon.Properties.Resources.WHITEBOARD_END_SHARING_BUTTON_TEXT;
				}
			});

			// Runs the feature's begin-share command in begin mode and its end-share command
			// otherwise, so the button's action matches its text.
			WhiteboardShareButtonCommand.Subscribe(x =>
			{
				if (IsWhiteboardBeginShare.Value == true)
				{
					rxLibVM5.AmplitudeManager.SetEventType("Share - WB_Start Sharing");
					this.rxLibVM5.WhiteboardFeature.WhiteboardBeginShareRequestCommand.Execute();
				}
				else
				{
					rxLibVM5.AmplitudeManager.SetEventType("Share - WB_Stop Sharing");
					this.rxLibVM5.WhiteboardFeature.WhiteboardEndShareRequestCommand.Execute();
				}
			});

			// ツールバーボタンの有効無効
			IsWhiteboardShareButtonEnabled = IsShareWhiteboard
				.CombineLatest(
					WithStatus(SelectedItem),
					(isShare, selected) => (isShare == true) && (selected == null) || (selected != null) && (selected.Status.Value == WBHotDocumentState_tag.DOCUMENT_STATE_UPLOADED) || ((selected != null) && (selected.Status.Value == WBHotDocumentState_tag.DOCUMENT_STATE_PUBLISHING))
				).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default);

			// The enabled rule holds when sharing with nothing selected, or when a selected
			// document is uploaded or publishing. Examples: not sharing with nothing selected
			// gives disabled and GrayButton; sharing with a publishing document selected gives end
			// mode and RedButton; an uploaded document gives begin mode and BlueButton.
			IsWhiteboardBeginShare
				.CombineLatest(
					IsWhiteboardShareButtonEnabled,(share, enable) => (share == false) && (enable == true))
				.Where(x => x == true)
				.Subscribe(x =>
				{
					WhiteboardShareButtonStyleName.Value = "RedButton";
				});

			IsWhiteboardBeginShare
				.CombineLatest(
					IsWhiteboardShareButtonEnabled, (share, enable) => (share == true) && (enable == true))
				.Where(x => x == true)
				.Subscribe(x =>
				{
					WhiteboardShareButtonStyleName.Value = "BlueButton";
				});

			// The Red and Blue handlers fire only when their own combination becomes true, so this
			// handler alone resets the style to Gray when the button becomes disabled.
			IsWhiteboardShareButtonEnabled
				.Where(x => x == false)
				.Subscribe(x =>
				{
					WhiteboardShareButtonStyleName.Value = "GrayButton";
				});

			// The preview shows whenever a document is selected, whatever its status.
			PreviewIsVisible = this.SelectedItem.Select(x => x != null).ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default);

			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] ShareWhiteBoardGridVM");
		}

		/// <summary>
		/// Turns a stream of selected items into one that emits the item again each time its Status
		/// emits, so CombineLatest callers recheck the status. Switch drops the previous item's
		/// Status subscription when the selection changes. A null selection is passed through once
		/// through Observable.Return.
		/// </summary>
		private static IObservable<WhiteboardFeature.WhiteBoardListItem> WithStatus(IObservable<WhiteboardFeature.WhiteBoardListItem> source)
		{
			return source.Select(s => s == null ? Observable.Return(s) : s.Status.Select(_ => s)).Switch();
		}

		~ShareWhiteBoardGridVM()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Disposes only the members registered with AddTo; called from the finalizer with false,
		/// it releases nothing.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}
	}
}
