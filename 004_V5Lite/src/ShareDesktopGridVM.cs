/*
 * Backs the desktop-sharing panel. It lists the shareable desktops supplied by the sharing
 * feature, tracks the chosen one, and makes one button start or stop sharing depending on whether
 * this client is already sharing. The button's text, colour style and enabled state are derived
 * reactively from the sharing flag and the selection. Showing the list rebuilds it through
 * UpdateDesktops, which restores the previous selection by desktop id. While sharing, picking
 * another desktop or flipping the remote pointer toggle calls StartShareDesktop again, so the
 * share follows the new choice.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using V5LiteCommon;
using V5Lite.Models;

namespace V5Lite
{
	public class ShareDesktopGridVM   : IDisposable
	{
		private RXLibVM5 rxLibVM5;

		public ReactiveCollection<PcWindowForShare> Desktops { get; private set; }

		public ReactiveProperty<PcWindowForShare> SelectedItem { get; private set; }

		protected ReadOnlyReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }

		ReadOnlyReactiveProperty<bool> IsDesktopShareOwnerEnabled { get; set; }

		public ReactiveProperty<bool> IsRemotePointerToggleButtonEnabled { get; private set; }

		public ReactiveProperty<bool> IsRemotePointerToggleButtonChecked { get; private set; }

		public ReactiveCommand PcWindowShareCommand { get; private set; }

		public ReactiveProperty<string> ShareButtonText { get; private set; }

		public ReactiveProperty<bool> IsShareButtonEnabled { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsShared { get; private set; }

		public ReadOnlyReactiveProperty<bool> IsShowList { get; private set; }

		public ReactiveProperty<string> ShareButtonStyleName { get; private set; }

		/// <summary>
		/// Guards the selection handler: while true, setting SelectedItem does not restart sharing.
		/// It starts true, so selections made before the first UpdateDesktops never trigger a
		/// share, and UpdateDesktops sets it around its rebuild.
		/// </summary>
		bool suspendSelectedItem = true;

		private System.Reactive.Disposables.CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public ShareDesktopGridVM(RXLibVM5 rxLibVM5, ReactiveProperty<bool> isShowList)
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] ShareDesktopGridVM");
			this.rxLibVM5 = rxLibVM5;
			this.IsShowList = isShowList.ToReadOnlyReactiveProperty(mode:ReactivePropertyMode.Default);

			this.Desktops = new ReactiveCollection<PcWindowForShare>().AddTo(Disposable);
			this.SelectedItem = new ReactiveProperty<PcWindowForShare>().AddTo(Disposable);

			this.IsShared = rxLibVM5.SharingFeature.IsShareDesktopSelf;
			this.PcWindowShareCommand = new ReactiveCommand();
			// Acts as a toggle on the current selection. With nothing selected it does nothing;
			// otherwise it stops sharing when IsShared is true and starts sharing when it is
			// false.
			PcWindowShareCommand.Subscribe(_ =>
			{
				if (this.SelectedItem.Value == null)
				{
					return;
				}

				if (this.IsShared.Value)
				{
					rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Stop Sharing");
					Unshare();
				}
				else
				{
					rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Start Sharing");
					this.StartShareDesktop();
				}
			});
			this.ShareButtonText = new ReactiveProperty<string>(V5LiteCommon.Properties.Resources.LABEL_START_SHARE, mode: ReactivePropertyMode.Default).AddTo(Disposable);
			this.IsShareButtonEnabled = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.Default).AddTo(Disposable);

			this.IsSharingDesktopEnabled = this.rxLibVM5.PermissionFeature.IsSharingDesktopEnabled.ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default).AddTo(Disposable);

			this.IsDesktopShareOwnerEnabled = this.rxLibVM5.PermissionFeature.IsDesktopShareOwnerEnabled.ToReadOnlyReactiveProperty(mode: ReactivePropertyMode.Default).AddTo(Disposable);

			this.IsRemotePointerToggleButtonEnabled = new ReactiveProperty<bool>(true, mode: ReactivePropertyMode.Default).AddTo(Disposable);
			IsRemotePointerToggleButtonEnabled.ObserveOnUIDispatcher().Subscribe(x =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ShareDesktopGridVM IsRemotePointerToggleButtonEnabled : {0}", x);
			});
			// In DistinctUntilChanged mode, subscribers hear only real changes of the pointer
			// setting, not repeated sets of the same value.
			this.IsRemotePointerToggleButtonChecked = new ReactiveProperty<bool>(true, mode: ReactivePropertyMode.DistinctUntilChanged).AddTo(Disposable);
			IsRemotePointerToggleButtonChecked.ObserveOnUIDispatcher().Subscribe(x =>
			{
				Logging.Instance.Log(VM5LoggingBase.Level.Trace, "  ShareDesktopGridVM IsRemotePointerToggleButtonChecked : {0}", x);

				// While sharing, a changed pointer setting is applied by sharing the selected
				// desktop again with the new flag.
				if (this.IsShared.Value)
				{
					StartShareDesktop();
				}
			});

			IsRemotePointerToggleButtonChecked.Subscribe(_ =>
			{
				rxLibVM5.AmplitudeManager.SetEventType("Share - DT_Enable Pointer");
			});

			ShareButtonStyleName = new ReactiveProperty<string>("GrayButton", mode: ReactivePropertyMode.Default).AddTo(Disposable);
			// Together with the next two subscriptions, this sets the button state. Shared with a
			// selection gives RedButton; not shared with a selection gives BlueButton; no
			// selection gives GrayButton and disables the button. For example, stopping a share of
			// desktop A turns IsShared false while A stays selected, so the style goes from Red to
			// Blue and the button stays enabled.
			IsShared
				.CombineLatest(
					SelectedItem,(share, select) => (share == true) && (select != null))
				.Where(x => x == true)
				.Subscribe(x =>
				{
					ShareButtonStyleName.Value = "RedButton";
					IsShareButtonEnabled.Value = true;
				});

			IsShared
				.CombineLatest(
					SelectedItem, (share, select) => (share == false) && (select != null))
				.Where(x => x == true)
				.Subscribe(x =>
				{
					ShareButtonStyleName.Value = "BlueButton";
					IsShareButtonEnabled.Value = true;
				});
			SelectedItem
				.Where(x => x == null)
				.Subscribe(x =>
				{
					ShareButtonStyleName.Value = "GrayButton";
					IsShareButtonEnabled.Value = false;
				});
			// Picking another desktop while sharing switches the share to it, except while
			// UpdateDesktops is restoring the selection with suspendSelectedItem set.
			SelectedItem
				.Where(x => x != null)
				.Subscribe(x =>
				{
					if (this.IsShared.Value && !suspendSelectedItem)
					{
						StartShareDesktop();
					}
				});

			this.IsShared.Where(x => x == true).Subscribe(x => { ShareButtonText.Value = V5LiteCommon.Properties.Resources.LABEL_STOP_SHARE; });
			this.IsShared.Where(x => x != true).Subscribe(x => { ShareButtonText.Value = V5LiteCommon.Properties.Resources.LABEL_START_SHARE; });

			this.IsShowList.Where(x => x == true).Subscribe(x =>
			{
				UpdateDesktops();
			});

			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] ShareDesktopGridVM");
		}

		~ShareDesktopGridVM()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Disposes only the members registered with AddTo. When diposing is false, as when called
		/// from the finalizer, nothing is released.
		/// </summary>
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				this.Disposable.Dispose();
			}
		}

		/// <summary>
		/// Rebuilds Desktops from the sharing feature's refreshed DesktopCliList. It records the
		/// sysDesktopId of the current selection before clearing, then selects the new item whose
		/// id matches. suspendSelectedItem is held true for the loop, so that reselection does not
		/// call ShareSysDesktop again.
		/// </summary>
		public void UpdateDesktops()
		{
			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] UpdateDesktops()");
			string recentDesktopId = string.Empty;
			if (this.SelectedItem.Value != null)
			{
				recentDesktopId = this.SelectedItem.Value.V5Desktop.sysDesktopId;
			}
			this.Desktops.Clear();

			this.rxLibVM5.SharingFeature.UpdateSharingTargetsList();

			suspendSelectedItem = true;

			foreach (var d in this.rxLibVM5.SharingFeature.DesktopCliList)
			{
				PcWindowForShare add = new PcWindowForShare(d);
				this.Desktops.Add(add);

				// 共有中に再度、一覧を開いたとしても共有対象は復帰する
				if (recentDesktopId == add.V5Desktop.sysDesktopId)
				{
					this.SelectedItem.Value = add;
				}
			}

			suspendSelectedItem = false;

			Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] UpdateDesktops()");
		}

		/// <summary>
		/// Shares the selected desktop with the pointer toggle's current value. The constructor's
		/// handlers also call it while already sharing, to switch the target or the pointer
		/// setting.
		/// </summary>
		private void StartShareDesktop()
		{
			if (SelectedItem.Value == null)
			{
				return;
			}

			this.rxLibVM5.SharingFeature.ShareSysDesktop(
				SelectedItem.Value,
				IsRemotePointerToggleButtonChecked.Value
				);
		}

		private void Unshare()
		{
			this.rxLibVM5.SharingFeature.Unshare();
		}
	}
}
