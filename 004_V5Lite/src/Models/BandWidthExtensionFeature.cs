/*
 * Holds four on/off camera settings as bindable reactive properties that start from a stored
 * preference, and pushes the stored values into the video library on request. GetCurrentPreference
 * copies the properties into a new preference object, and Save writes such an object to storage.
 * Apply reloads from storage and refreshes the properties. It then sends the CPU limiter flag, the
 * local frame-rate cap, the local resolution cap and the remote view input size to the library.
 * Apply reads storage rather than the properties, so edits reach the library only if they go
 * through GetCurrentPreference and Save before Apply runs.
 */
using System;
using System.Reactive.Disposables;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Preferences;

namespace V5Lite.Models
{
	public class BandWidthExtensionFeature : IDisposable
	{
		/// <summary>
		/// Frame-rate caps chosen by Apply: 30 when Allows30Fps is true, otherwise 15.
		/// </summary>
		uint MAX_LOCAL_CAMERA_FRAME_RATE_WHEN_30_FPS_ALLOWED = 30;
		uint MAX_LOCAL_CAMERA_FRAME_RATE_WHEN_30_FPS_DISALLOWED = 15;

		/// <summary>
		/// Local camera resolution caps chosen by Apply: 1920x1080 when AllowsFullHd is true,
		/// otherwise 1280x720.
		/// </summary>
		uint MAX_LOCAL_CAMERA_WIDTH_WHEN_FULL_HD_ALLOWED = 1920;
		uint MAX_LOCAL_CAMERA_HEIGHT_WHEN_FULL_HD_ALLOWED = 1080;
		uint MAX_LOCAL_CAMERA_WIDTH_WHEN_FULL_HD_DISALLOWED = 1280;
		uint MAX_LOCAL_CAMERA_HEIGHT_WHEN_FULL_HD_DISALLOWED = 720;

		/// <summary>
		/// Remote camera view input sizes chosen by Apply; the disallowed pair sends 0 for both
		/// width and height.
		/// </summary>
		uint MAX_REMOTE_CAMERA_WIDTH_WHEN_ORIGINAL_SIZE_ALLOWED = 1920;
		uint MAX_REMOTE_CAMERA_HEIGHT_WHEN_ORIGINAL_SIZE_ALLOWED = 1920;
		uint MAX_REMOTE_CAMERA_WIDTH_WHEN_ORIGINAL_SIZE_DISALLOWED = 0;
		uint MAX_REMOTE_CAMERA_HEIGHT_WHEN_ORIGINAL_SIZE_DISALLOWED = 0;

		private IRXLibVM5 rxLibVM5;
		private IPersistenceManager persistenceManager;
		/// <summary>
		/// Working preference that Load refreshes from storage and Apply reads; this class never
		/// calls Save on it, so it mirrors storage rather than the reactive properties.
		/// </summary>
		private BandWidthExtensionPreference bandWidthExtensionPreference;

		public ReactiveProperty<bool> VideoQualityCpuUsageAutoLimitterEnable { get; private set; }

		public ReactiveProperty<bool> Allows30Fps { get; private set; }

		public ReactiveProperty<bool> AllowsFullHd { get; private set; }

		public ReactiveProperty<bool> AllowsRemoteCameraViewOriginalSize { get; private set; }

		/// <summary>
		/// Owns the four reactive properties so that one Dispose(true) call releases them all
		/// together.
		/// </summary>
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public BandWidthExtensionFeature(IRXLibVM5 rxLibVM5, IPersistenceManager persistenceManager)
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthExtensionFeature()"
			);

			this.rxLibVM5 = rxLibVM5;
			this.persistenceManager = persistenceManager;
			this.bandWidthExtensionPreference = new BandWidthExtensionPreference(this.persistenceManager);

			// Loaded before the properties are built, so each property starts from the stored
			// value rather than whatever the freshly constructed object holds.
			this.bandWidthExtensionPreference.Load();

			this.VideoQualityCpuUsageAutoLimitterEnable = new ReactiveProperty<bool>(this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable).AddTo(this.Disposable);
			this.Allows30Fps = new ReactiveProperty<bool>(this.bandWidthExtensionPreference.Allows30Fps).AddTo(this.Disposable);
			this.AllowsFullHd = new ReactiveProperty<bool>(this.bandWidthExtensionPreference.AllowsFullHd).AddTo(this.Disposable);
			this.AllowsRemoteCameraViewOriginalSize = new ReactiveProperty<bool>(this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize).AddTo(this.Disposable);

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthExtensionFeature()"
			);
		}


		#region IDisposable members

		// Destructor
		~BandWidthExtensionFeature()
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
			// Only the explicit Dispose path releases the reactive properties; the finalizer
			// passes false and touches no managed objects.
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}

		#endregion


		public BandWidthExtensionPreference GetCurrentPreference()
		{
			// The new object shares the same persistence manager, so calling Save on it writes the
			// current property values to the store that Load reads; the working field is left
			// unchanged.
			var preference = new BandWidthExtensionPreference(this.persistenceManager)
			{
				VideoQualityCpuUsageAutoLimitterEnable = this.VideoQualityCpuUsageAutoLimitterEnable.Value,
				Allows30Fps = this.Allows30Fps.Value,
				AllowsFullHd = this.AllowsFullHd.Value,
				AllowsRemoteCameraViewOriginalSize = this.AllowsRemoteCameraViewOriginalSize.Value
			};
			return preference;
		}

		/// <summary>
		/// Saves the argument, not the working field, and applies nothing to the library, so a
		/// caller must follow with Apply for the values to take effect.
		/// </summary>
		public void Save(BandWidthExtensionPreference bandWidthExtensionPreference)
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthExtensionFeature.Save()"
			);
		
			// A null argument is skipped without error and nothing is stored.
			if (bandWidthExtensionPreference != null)
			{
				bandWidthExtensionPreference.Save();
			}

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthExtensionFeature.Save()"
			);
		}

		public void Apply()
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthExtensionFeature.Apply()"
			);

			// Reloading first means the library receives saved values, and it also overwrites the
			// reactive properties, which discards any edits to them that were not saved.
			this.Load();

			//　画質低下の自動判定
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "Apply Band Width Setting VideoQualityCpuUsageAutoLimitterEnable:{0}", this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable);
			this.rxLibVM5.V5Library.ChangeIsLocalCameraQualityCpuUsageAutomaticLimitterEnabled(this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable);

			// 毎秒30fps
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "Apply Band Width Setting Allows30Fps:{0}", this.bandWidthExtensionPreference.Allows30Fps);
			// Example: a stored Allows30Fps of false takes the else branch and sends 15 as the
			// maximum local frame rate.
			if (this.bandWidthExtensionPreference.Allows30Fps)
			{
				this.rxLibVM5.V5Library.ChangeMaxLocalCameraFrameRate(this.MAX_LOCAL_CAMERA_FRAME_RATE_WHEN_30_FPS_ALLOWED);
			}
			else
			{
				this.rxLibVM5.V5Library.ChangeMaxLocalCameraFrameRate(this.MAX_LOCAL_CAMERA_FRAME_RATE_WHEN_30_FPS_DISALLOWED);
			}

			// フルHD
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "Apply Band Width Setting AllowsFullHd:{0}", this.bandWidthExtensionPreference.AllowsFullHd);
			if (this.bandWidthExtensionPreference.AllowsFullHd)
			{
				this.rxLibVM5.V5Library.ChangeMaxLocalCameraResolution(this.MAX_LOCAL_CAMERA_WIDTH_WHEN_FULL_HD_ALLOWED, this.MAX_LOCAL_CAMERA_HEIGHT_WHEN_FULL_HD_ALLOWED);
			}
			else
			{
				this.rxLibVM5.V5Library.ChangeMaxLocalCameraResolution(this.MAX_LOCAL_CAMERA_WIDTH_WHEN_FULL_HD_DISALLOWED, this.MAX_LOCAL_CAMERA_HEIGHT_WHEN_FULL_HD_DISALLOWED);
			}

			// 参加者のカメラ原寸
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Debug, "Apply Band Width Setting AllowsRemoteCameraViewOriginalSize:{0}", this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize);
			// Either branch passes a width and height pair from the fields above; with original
			// size disallowed, both values are 0.
			if (this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize)
			{
				this.rxLibVM5.V5Library.ChangeMaxRemoteCameraViewInputFrameResolution(
					this.MAX_REMOTE_CAMERA_WIDTH_WHEN_ORIGINAL_SIZE_ALLOWED,
					this.MAX_REMOTE_CAMERA_HEIGHT_WHEN_ORIGINAL_SIZE_ALLOWED);
			}
			else
			{
				this.rxLibVM5.V5Library.ChangeMaxRemoteCameraViewInputFrameResolution(
					this.MAX_REMOTE_CAMERA_WIDTH_WHEN_ORIGINAL_SIZE_DISALLOWED,
					this.MAX_REMOTE_CAMERA_HEIGHT_WHEN_ORIGINAL_SIZE_DISALLOWED);
			}

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthExtensionFeature.Apply()"
			);
		}

		private void Load()
		{
			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[In] BandWidthExtensionFeature.Load()"
			);

			// Refreshes the working preference from storage and then copies each field into its
			// property, so bound views show the stored values; ReactiveProperty by default
			// notifies only when the value actually changes.
			this.bandWidthExtensionPreference.Load();
			this.VideoQualityCpuUsageAutoLimitterEnable.Value = this.bandWidthExtensionPreference.VideoQualityCpuUsageAutoLimitterEnable;
			this.Allows30Fps.Value = this.bandWidthExtensionPreference.Allows30Fps;
			this.AllowsFullHd.Value = this.bandWidthExtensionPreference.AllowsFullHd;
			this.AllowsRemoteCameraViewOriginalSize.Value = this.bandWidthExtensionPreference.AllowsRemoteCameraViewOriginalSize;

			Logging.Instance.Log(
				V5LiteCommon.VM5LoggingBase.Level.Debug,
				"[Out] BandWidthExtensionFeature.Load()"
			);
		}
	}
}
