/*
 * Mirrors the two whiteboard PDF conversion flags between the whiteboard setting feature and
 * bindable properties. The feature's observables push stored values in. Once construction has
 * finished, any change to either flag is written into the current preference, saved and reloaded.
 * Dispose releases every subscription held in Disposable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using V5Lite.Models;

namespace V5Lite.Preferences
{
	public class WhiteboardPreferenceVM : IDisposable
	{
		private WhiteboardSettingFeature whiteboardSettingFeature;

		public ReactiveProperty<bool> ConvertWBPDFToBiggerBMPForLegacy { get; private set; }

		public ReactiveProperty<bool> ConvertWBPDFToMonitorScaledBMPForMyself { get; private set; }

		private ReactiveProperty<bool> VMInitialized
		{
			get;
			set;
		}

		private CompositeDisposable Disposable { get; } = new CompositeDisposable();


		public WhiteboardPreferenceVM(IRXLibVM5 rxLibVM5)
		{
			whiteboardSettingFeature = rxLibVM5.WhiteboardSettingFeature;
			VMInitialized = new ReactiveProperty<bool>(initialValue: false, ReactivePropertyMode.Default);
			ConvertWBPDFToBiggerBMPForLegacy = new ReactiveProperty<bool>().AddTo(Disposable);
			ConvertWBPDFToMonitorScaledBMPForMyself = new ReactiveProperty<bool>().AddTo(Disposable);
			// These push the stored flags into the VM while VMInitialized is still false, so the
			// initial values are not saved back.
			whiteboardSettingFeature.ConvertWBPDFToBiggerBMPForLegacy.Subscribe(delegate(bool x)
			{
				ConvertWBPDFToBiggerBMPForLegacy.Value = x;
			}).AddTo(Disposable);
			whiteboardSettingFeature.ConvertWBPDFToMonitorScaledBMPForMyself.Subscribe(delegate(bool x)
			{
				ConvertWBPDFToMonitorScaledBMPForMyself.Value = x;
			}).AddTo(Disposable);
			// Emits once both flags have a value; the other fields of the current preference stay
			// unchanged.
			ConvertWBPDFToBiggerBMPForLegacy.CombineLatest(ConvertWBPDFToMonitorScaledBMPForMyself, delegate(bool a, bool b)
			{
				WhiteboardPreference c = whiteboardSettingFeature.GetCurrentPreference();
				c.ConvertWBPDFToBiggerBMPForLegacy = a;
				c.ConvertWBPDFToMonitorScaledBMPForMyself = b;
				return c;
			}).Where((WhiteboardPreference _) => VMInitialized.Value).Subscribe(delegate(WhiteboardPreference x)
			{
				// Save is followed by Load rather than an apply step, so the feature reads back
				// what was just written.
				whiteboardSettingFeature.Save(x);
				whiteboardSettingFeature.Load();
			}).AddTo(Disposable);
			// From here on, edits to either flag reach the save path.
			VMInitialized.Value = true;
		}

		~WhiteboardPreferenceVM()
		{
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
			}
		}
	}
}
