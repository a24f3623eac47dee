/*
 * Backs the quality settings screen by keeping the selected video quality, the advanced flag and
 * the send and receive bandwidth in step with the bandwidth feature of the given IRXLibVM5. Values
 * flow in from the feature's observables. Any change to those four is merged into the feature's
 * current preference, saved and applied, but only after VMInitialized is set at the end of
 * construction. The choice lists hold fixed items, and two commands open and close the extension
 * view. Three child preference VMs are created last and disposed with this one.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5Lite.Models;
using V5Lite.Properties;
using V5LiteCommon;

namespace V5Lite.Preferences
{
	public class QualitySettingVM : IDisposable
	{
		private IRXLibVM5 rxLibVM5;

		private BandWidthFeature bandWidthFeature;

		private MaxNumberOfVideoPreferenceVM maxNumberOfVideoPreferenceVM;

		public ReactiveProperty<VideoQualityItem> SelectedVideoQuality { get; set; }

		public ReactiveCollection<VideoQualityItem> VideoQualityItems { get; private set; }

		public ReactiveProperty<bool> IsAdvanced { get; set; }

		public ReactiveProperty<BandWidthItem> SelectedSendBandWidth { get; set; }

		public ReactiveCollection<BandWidthItem> SendBandWidthItems { get; private set; }

		public ReactiveProperty<BandWidthItem> SelectedReceiveBandWidth { get; set; }

		public ReactiveCollection<BandWidthItem> ReceiveBandWidthItems { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsVideoQualityEnabled { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsSendBandWidthEnabled { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsReceiveBandWidthEnabled { get; private set; }

		public ReactiveProperty<bool> IsExtensionShown { get; private set; }

		public ReactiveCommand VideoQualityExtensionOpenCommand { get; private set; }

		public ReactiveCommand VideoQualityExtensionBackCommand { get; private set; }

		public MaxNumberOfVideoPreferenceVM MaxNumberOfVideoPreferenceVM => maxNumberOfVideoPreferenceVM;

		public BandWidthExtensionPreferenceVM BandWidthExtensionPreferenceVM { get; private set; }

		public WhiteboardPreferenceVM WhiteboardPreferenceVM { get; private set; }

		public ReactiveProperty<bool> BandWidthSettingIsEnabled { get; private set; }

		public ReactiveProperty<bool> MaxNumberOfVideoIsEnabled { get; private set; }

		private ReactiveProperty<bool> VMInitialized
		{
			get;
			set;
		}

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();


		public QualitySettingVM(IRXLibVM5 rxLibVM5, ReactiveProperty<bool> bandWidthSettingIsEnabled, ReactiveProperty<bool> maxNumberOfVideoIsEnabled)
		{
			this.rxLibVM5 = rxLibVM5;
			VMInitialized = new ReactiveProperty<bool>(initialValue: false, ReactivePropertyMode.Default);
			// AddTo ties the caller's properties to this VM's CompositeDisposable, so disposing
			// this VM also disposes them.
			BandWidthSettingIsEnabled = bandWidthSettingIsEnabled.AddTo(Disposable);
			MaxNumberOfVideoIsEnabled = maxNumberOfVideoIsEnabled.AddTo(Disposable);
			bandWidthFeature = this.rxLibVM5.BandWidthFeature;
			SelectedVideoQuality = new ReactiveProperty<VideoQualityItem>().AddTo(Disposable);
			VideoQualityItems = new ReactiveCollection<VideoQualityItem>().AddTo(Disposable);
			IsAdvanced = new ReactiveProperty<bool>();
			SelectedSendBandWidth = new ReactiveProperty<BandWidthItem>().AddTo(Disposable);
			SendBandWidthItems = new ReactiveCollection<BandWidthItem>().AddTo(Disposable);
			SelectedReceiveBandWidth = new ReactiveProperty<BandWidthItem>().AddTo(Disposable);
			ReceiveBandWidthItems = new ReactiveCollection<BandWidthItem>().AddTo(Disposable);
			IsExtensionShown = new ReactiveProperty<bool>(initialValue: false, ReactivePropertyMode.Default).AddTo(Disposable);
			// With IsAdvanced false, only the preset quality list is enabled; with it true, only
			// the two bandwidth lists are.
			IsVideoQualityEnabled = IsAdvanced.Select((bool x) => !x).ToReadOnlyReactiveProperty().AddTo(Disposable);
			IsSendBandWidthEnabled = IsAdvanced.ToReadOnlyReactiveProperty().AddTo(Disposable);
			IsReceiveBandWidthEnabled = IsAdvanced.ToReadOnlyReactiveProperty().AddTo(Disposable);
			VideoQualityExtensionOpenCommand = new ReactiveCommand();
			VideoQualityExtensionBackCommand = new ReactiveCommand();
			// These copy the feature's values into the VM, mapping each enum value to its list
			// item; they are wired before the save pipeline below.
			bandWidthFeature.Quality.Subscribe(delegate(BandWidthPreference.VideoQualityValues x)
			{
				SelectedVideoQuality.Value = VideoQualityItem.GetVideoQualityItem(x);
			}).AddTo(Disposable);
			bandWidthFeature.IsAdvanced.Subscribe(delegate(bool x)
			{
				IsAdvanced.Value = x;
			}).AddTo(Disposable);
			bandWidthFeature.SendBandWidth.Subscribe(delegate(BandWidthPreference.BandWidthValues x)
			{
				SelectedSendBandWidth.Value = BandWidthItem.GetBandWidthItem(x);
			}).AddTo(Disposable);
			bandWidthFeature.ReceiveBandWidth.Subscribe(delegate(BandWidthPreference.BandWidthValues x)
			{
				SelectedReceiveBandWidth.Value = BandWidthItem.GetBandWidthItem(x);
			}).AddTo(Disposable);
			// CombineLatest emits once all four properties have produced a value, then on every
			// change. The selector takes the current stored preference and overwrites only these
			// four fields, so other fields are kept. The Where filter drops anything emitted while
			// VMInitialized is false.
			Observable.CombineLatest(SelectedVideoQuality, IsAdvanced, SelectedSendBandWidth, SelectedReceiveBandWidth, delegate(VideoQualityItem a, bool b, BandWidthItem c, BandWidthItem d)
			{
				BandWidthPreference e = bandWidthFeature.GetCurrentPreference();
				e.Quality = a.Quality;
				e.IsAdvanced = b;
				e.SendBandWidth = c.KBPS;
				e.ReceiveBandWidth = d.KBPS;
				return e;
			}).Where((BandWidthPreference _) => VMInitialized.Value).Subscribe(delegate(BandWidthPreference x)
			{
				// Save runs before Apply, so what is applied is the preference just stored.
				bandWidthFeature.Save(x);
				bandWidthFeature.Apply();
			}).AddTo(Disposable);
			VideoQualityExtensionOpenCommand.Subscribe(delegate
			{
				IsExtensionShown.Value = true;
			}).AddTo(Disposable);
			VideoQualityExtensionBackCommand.Subscribe(delegate
			{
				IsExtensionShown.Value = false;
			}).AddTo(Disposable);
			// The lists are filled while VMInitialized is still false, and only then is the flag
			// set. Values pushed in during construction therefore never reach Save and Apply, but
			// later user changes do.
			Initialize();
			VMInitialized.Value = true;
			// The child VMs are built after the flag and are disposed one by one in Dispose, not
			// through Disposable.
			maxNumberOfVideoPreferenceVM = new MaxNumberOfVideoPreferenceVM(this.rxLibVM5);
			BandWidthExtensionPreferenceVM = new BandWidthExtensionPreferenceVM(this.rxLibVM5);
			WhiteboardPreferenceVM = new WhiteboardPreferenceVM(this.rxLibVM5);
		}

		~QualitySettingVM()
		{
			// The finalizer passes false, so it releases nothing; subscriptions are torn down only
			// by an explicit Dispose.
			Dispose(diposing: false);
		}

		public void Dispose()
		{
			Dispose(diposing: true);
		}

		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				Disposable.Dispose();
				if (maxNumberOfVideoPreferenceVM != null)
				{
					maxNumberOfVideoPreferenceVM.Dispose();
				}
				if (BandWidthExtensionPreferenceVM != null)
				{
					BandWidthExtensionPreferenceVM.Dispose();
				}
				if (WhiteboardPreferenceVM != null)
				{
					WhiteboardPreferenceVM.Dispose();
				}
			}
		}

		private void Initialize()
		{
			InitializeVideoQualityItems();
			InitializeSendBandWidthItems();
			InitializeReceiveBandWidthItems();
		}

		private void InitializeVideoQualityItems()
		{
			// Clearing first keeps a repeated call from duplicating items; the order of the adds
			// is the display order, from Auto to ForNarrowBand.
			VideoQualityItems.Clear();
			VideoQualityItems.Add(VideoQualityItem.Auto);
			VideoQualityItems.Add(VideoQualityItem.Best);
			VideoQualityItems.Add(VideoQualityItem.High);
			VideoQualityItems.Add(VideoQualityItem.Mid);
			VideoQualityItems.Add(VideoQualityItem.Low);
			VideoQualityItems.Add(VideoQualityItem.ForNarrowBand);
		}

		private void InitializeSendBandWidthItems()
		{
			// Holds the same choices in the same order as the receive list, from NoLimit to
			// BPS_3_0m.
			SendBandWidthItems.Clear();
			SendBandWidthItems.Add(BandWidthItem.NoLimit);
			SendBandWidthItems.Add(BandWidthItem.BPS_128k);
			SendBandWidthItems.Add(BandWidthItem.BPS_192k);
			SendBandWidthItems.Add(BandWidthItem.BPS_256k);
			SendBandWidthItems.Add(BandWidthItem.BPS_384k);
			SendBandWidthItems.Add(BandWidthItem.BPS_512k);
			SendBandWidthItems.Add(BandWidthItem.BPS_768k);
			SendBandWidthItems.Add(BandWidthItem.BPS_1_0m);
			SendBandWidthItems.Add(BandWidthItem.BPS_1_2m);
			SendBandWidthItems.Add(BandWidthItem.BPS_1_5m);
			SendBandWidthItems.Add(BandWidthItem.BPS_1_7m);
			SendBandWidthItems.Add(BandWidthItem.BPS_2_0m);
			SendBandWidthItems.Add(BandWidthItem.BPS_3_0m);
		}

		private void InitializeReceiveBandWidthItems()
		{
			ReceiveBandWidthItems.Clear();
			ReceiveBandWidthItems.Add(BandWidthItem.NoLimit);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_128k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_192k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_256k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_384k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_512k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_768k);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_1_0m);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_1_2m);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_1_5m);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_1_7m);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_2_0m);
			ReceiveBandWidthItems.Add(BandWidthItem.BPS_3_0m);
		}
	}
}
