/*
 * Keeps the bandwidth settings as reactive properties that start from a stored preference: a
 * quality level, an advanced flag, and separate send and receive limits. Apply pushes the stored
 * values into the video library. It reloads from storage and then works out a send limit, a
 * receive limit and a video preference tag. In advanced mode these come from the explicit limits;
 * otherwise they come from the quality level through two static lookup tables. All three values
 * are then passed to the library. GetCurrentPreference and Save let callers store the property
 * values, and Apply's reload overwrites any property edits that were not saved.
 */
using System;
using System.Reactive.Disposables;
using System.Collections.Generic;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using vrms5cli;

namespace V5Lite.Models
{
	public class BandWidthFeature : IDisposable
	{
		private IRXLibVM5 RXLibVM5 { get; set; }
		private IPersistenceManager persistenceManager;
		/// <summary>
		/// Working preference that Load refreshes and Apply reads; Save never writes this object.
		/// </summary>
		private V5Lite.Preferences.BandWidthPreference bandWidthPreference;

		public ReactiveProperty<V5Lite.Preferences.BandWidthPreference.VideoQualityValues> Quality { get; private set; }

		public ReactiveProperty<bool> IsAdvanced { get; private set; }

		public ReactiveProperty<V5Lite.Preferences.BandWidthPreference.BandWidthValues> SendBandWidth { get; private set; }

		public ReactiveProperty<V5Lite.Preferences.BandWidthPreference.BandWidthValues> ReceiveBandWidth { get; private set; }

		/// <summary>
		/// Owns the four reactive properties so that one Dispose(true) call releases them together.
		/// </summary>
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public BandWidthFeature(IRXLibVM5 rxLibVM5, IPersistenceManager persistenceManager)
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthFeature()"
			);

			this.RXLibVM5 = rxLibVM5;
			this.persistenceManager = persistenceManager;
			this.bandWidthPreference = new V5Lite.Preferences.BandWidthPreference(this.persistenceManager);
			// Loaded before the properties are built, so each one starts from the stored value.
			this.bandWidthPreference.Load();

			this.Quality = new ReactiveProperty<V5Lite.Preferences.BandWidthPreference.VideoQualityValues>(this.bandWidthPreference.Quality).AddTo(this.Disposable);
			this.IsAdvanced = new ReactiveProperty<bool>(this.bandWidthPreference.IsAdvanced).AddTo(this.Disposable);
			this.SendBandWidth = new ReactiveProperty<V5Lite.Preferences.BandWidthPreference.BandWidthValues>(this.bandWidthPreference.SendBandWidth).AddTo(this.Disposable);
			this.ReceiveBandWidth = new ReactiveProperty<V5Lite.Preferences.BandWidthPreference.BandWidthValues>(this.bandWidthPreference.ReceiveBandWidth).AddTo(this.Disposable);

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthFeature()"
			);
		}


		#region IDisposable members

		// Destructor
		~BandWidthFeature()
		{
			// Call Dispose function with false paramter.
			this.Dispose(false);
		}

		// Dispose all resouse function.
		public void Dispose()
		{
			// Call Dispose function with true paramter.
			this.Dispose(true);
		}

		// immplementing dispose pattern
		protected virtual void Dispose(bool diposing)
		{
			// Only the explicit Dispose path releases the properties; the finalizer passes false.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}

		#endregion


		public V5Lite.Preferences.BandWidthPreference GetCurrentPreference()
		{
			// Copies the current property values into a new preference that shares the persistence
			// manager, ready to pass to Save; the working field is not touched.
			var preference = new V5Lite.Preferences.BandWidthPreference(this.persistenceManager)
			{
				Quality = this.Quality.Value,
				IsAdvanced = this.IsAdvanced.Value,
				SendBandWidth = this.SendBandWidth.Value,
				ReceiveBandWidth = this.ReceiveBandWidth.Value
			};
			return preference;
		}

		/// <summary>
		/// Saves the argument, skips a null one silently, and applies nothing to the library; Apply
		/// must run afterwards for the change to take effect.
		/// </summary>
		public void Save(V5Lite.Preferences.BandWidthPreference bandWidthPreference)
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthFeature.Save()"
			);
		
			if (bandWidthPreference != null)
			{
				bandWidthPreference.Save();
			}

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthFeature.Save()"
			);
		}

		public void Apply()
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthFeature.Apply()"
			);

			// Reloading first makes Apply use the saved values and resets the properties to match
			// them, dropping unsaved edits.
			this.Load();

			int sendBandWidth;
			int receiveBandWidth;

			V5VideoPreferences_tag videoPreference;

			// In advanced mode the enum values are cast directly to int and sent as the limits, so
			// their numeric values are the rates the library receives; the tag is derived from the
			// smaller of the two limits.
			if (this.bandWidthPreference.IsAdvanced == true)
			{
				sendBandWidth = (int)this.bandWidthPreference.SendBandWidth;
				receiveBandWidth = (int)this.bandWidthPreference.ReceiveBandWidth;
				videoPreference = this.GetVideoPreferenceByBandWidth(sendBandWidth, receiveBandWidth);
			}
			else
			{
				// 帯域を品質設定から求める
				sendBandWidth = receiveBandWidth = this.GetBandWidthByQuality(this.bandWidthPreference.Quality);
				// Outside advanced mode both directions share one rate from the quality table.
				// Example: Slide gives 256 for send and receive with the SPEED tag; High gives
				// 1536 with QUALITY.
				videoPreference = this.GetVideoPreferenceByQuality(this.bandWidthPreference.Quality);
			}

			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug,
				"BandWidthPreference Quality:{0} IsAdvanced:{1} SendBandWidth:{2} ReceiveBandWidth:{3}",
				this.bandWidthPreference.Quality,
				this.bandWidthPreference.IsAdvanced,
				this.bandWidthPreference.SendBandWidth,
				this.bandWidthPreference.ReceiveBandWidth);
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug,
				"Apply Band Width Setting Send:" + sendBandWidth + " Receive:" + receiveBandWidth + " Preference:" + videoPreference);

			// The library receives the tag, then the send limit, then the receive limit, exactly
			// as computed above.
			this.RXLibVM5.V5Library.SetVideoPreferences(videoPreference);
			this.RXLibVM5.V5Library.SetSendMaxKBPS(sendBandWidth);
			this.RXLibVM5.V5Library.SetRecvMaxKBPS(receiveBandWidth);

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthFeature.Apply()"
			);
		}

		private void Load()
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthFeature.Load()"
			);

			// Refreshes the working preference from storage and copies each field into its bound
			// property.
			this.bandWidthPreference.Load();
			this.Quality.Value = this.bandWidthPreference.Quality;
			this.IsAdvanced.Value = this.bandWidthPreference.IsAdvanced;
			this.SendBandWidth.Value = this.bandWidthPreference.SendBandWidth;
			this.ReceiveBandWidth.Value = this.bandWidthPreference.ReceiveBandWidth;

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthFeature.Load()"
			);
		}


		// =============================================
		// 帯域設定→画質設定に変更
		private V5VideoPreferences_tag GetVideoPreferenceByBandWidth(int sendBandWidth, int receiveBandWidth)
		{
			// Tiers on the smaller direction, and each lower bound is inclusive. Example: send
			// 2048 and receive 900 give a minimum of 900, which is below 3072, 1536 and 1024 but
			// at least 768, so the result is EQUAL. The 1536 and 1024 tiers both yield QUALITY,
			// and anything under 512, including zero or negative values, yields SPEED.
			int minBandwidth = Math.Min(sendBandWidth, receiveBandWidth);
			V5VideoPreferences_tag preference;
			if (3072 <= minBandwidth)
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY_COLOR;
			}
			else if (1536 <= minBandwidth)
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY;
			}
			else if (1024 <= minBandwidth)
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY;
			}
			else if (768 <= minBandwidth)
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_EQUAL;
			}
			else if (512 <= minBandwidth)
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_EQUAL_WIDE;
			}
			else
			{
				preference = V5VideoPreferences_tag.V5VIDEO_PREFERENCE_SPEED;
			}
			return preference;
		}


		// =============================================
		// 画質設定を帯域設定に変更
		private static Dictionary<V5Lite.Preferences.BandWidthPreference.VideoQualityValues, int> qualityToBandWidth = new Dictionary<V5Lite.Preferences.BandWidthPreference.VideoQualityValues, int>()
		{
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.High, 1536},
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Medium, 1024},
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.FrameRatePriority, 768},
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Low, 512},
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Slide, 256},
			{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.HighColor, 10000},
		};
		/// <summary>
		/// Looks up the shared rate for a quality level in the static table above; a level missing
		/// from the table falls back to 1024. HighColor's 10000 also clears the 3072 threshold that
		/// advanced mode uses for QUALITY_COLOR.
		/// </summary>
		private int GetBandWidthByQuality(V5Lite.Preferences.BandWidthPreference.VideoQualityValues quality)
		{
			var defaultBandWidth = 1024;
			if (BandWidthFeature.qualityToBandWidth.ContainsKey(quality) == true)
			{
				defaultBandWidth = BandWidthFeature.qualityToBandWidth[quality];
			}
			return defaultBandWidth;
		}

		/// <summary>
		/// For every listed level, the tag here equals what GetVideoPreferenceByBandWidth returns
		/// for that level's rate in qualityToBandWidth; for example, Low at 512 gives EQUAL_WIDE in
		/// both. Keep the two tables in step when adding a level.
		/// </summary>
		private static Dictionary<V5Lite.Preferences.BandWidthPreference.VideoQualityValues, V5VideoPreferences_tag> qualityToPreference = new Dictionary<V5Lite.Preferences.BandWidthPreference.VideoQualityValues, V5VideoPreferences_tag>()
			{
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.High, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY},
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Medium, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY},
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.FrameRatePriority, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_EQUAL},
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Low, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_EQUAL_WIDE},
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.Slide, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_SPEED},
				{V5Lite.Preferences.BandWidthPreference.VideoQualityValues.HighColor, V5VideoPreferences_tag.V5VIDEO_PREFERENCE_QUALITY_COLOR},
			};
		
		private V5VideoPreferences_tag GetVideoPreferenceByQuality(V5Lite.Preferences.BandWidthPreference.VideoQualityValues quality)
		{
			// A level missing from the table yields the enum's default value instead of throwing.
			var preference = default(V5VideoPreferences_tag);
			if (BandWidthFeature.qualityToPreference.ContainsKey(quality) == true)
			{
				preference = BandWidthFeature.qualityToPreference[quality];
			}
			return preference;	
		}
	}
}
