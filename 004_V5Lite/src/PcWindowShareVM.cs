/*
 * Keeps the share targets in two lists, desktops and application windows, built from the sharing
 * feature of RXLibVM5 and filtered by the desktop and application permission flags. A single
 * SelectedItem backs both list selections, and SelectedDesktopItem and SelectedAppItem expose it
 * by item type, so picking in one list empties the other. UpdateShareList asks the feature to
 * refresh its targets, rebuilds both collections as new PcWindowForShare wrappers, and then finds
 * the previous selection again by IsSameTarget. Every selection change recomputes the share
 * button's style name, label and enabled state. Derived classes assign PcWindowShareCommand and
 * may override the button styling.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Input;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;

namespace V5Lite
{
    /// <summary>
    /// 共有対象(デスクトップ/アプリケーションウィンドウ)の一覧と選択、リモートポインタ、共有ボタンの表示状態を持つ。
    /// 共有の開始は派生クラスが PcWindowShareCommand で行う。
    /// </summary>
    public class PcWindowShareVM : BindableBase, IDisposable
    {
        /// <summary>
        /// The SelectedItem setter reads SharingFeature.IsShareSomethingSelf through this, so it
        /// must be set before any selection is made; the constructor sets it first.
        /// </summary>
        protected RXLibVM5 RXLibVM5 { get; private set; }

        public ObservableCollection<PcWindowForShare> Desktops { get; } = new ObservableCollection<PcWindowForShare>();

        public ObservableCollection<PcWindowForShare> AppWindows { get; } = new ObservableCollection<PcWindowForShare>();

        public ICommand PcWindowShareCommand { get; protected set; }

        /// <summary>
        /// Converted once in the constructor. Its Value is read only when the lists are rebuilt, so
        /// a permission change shows up on the next UpdateShareList.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsSharingDesktopEnabled { get; private set; }

        public ReadOnlyReactiveProperty<bool> IsSharingApplicationEnabled { get; private set; }

        public ReactiveProperty<bool> IsRemotePointerToggleButtonChecked { get; private set; }

        /// <summary>
        /// Holds the two permission properties and the pointer toggle, so that Dispose(true)
        /// releases their subscriptions together.
        /// </summary>
        private CompositeDisposable BaseDisposable { get; } = new CompositeDisposable();

        private bool isOpenApplicationFolder;
        /// <summary>
        /// アプリケーション一覧(フォルダ)が開いているか
        /// </summary>
        public bool IsOpenApplicationFolder
        {
            get { return this.isOpenApplicationFolder; }
            set { this.SetProperty(ref this.isOpenApplicationFolder, value); }
        }

        private PcWindowForShare selectedItem;
        /// <summary>
        /// 選択中の共有対象(デスクトップまたはアプリケーションウィンドウ)
        /// </summary>
        public PcWindowForShare SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                this.SetProperty(ref this.selectedItem, value);
                // Both projections are notified because moving the single selection can change
                // what either list shows as selected.
                this.RaisePropertyChanged("SelectedDesktopItem");
                this.RaisePropertyChanged("SelectedAppItem");
                // The button is enabled only while something is selected, and its colour follows
                // whether this side is already sharing.
                this.ChangeShareButtonStyle(this.RXLibVM5.SharingFeature.IsShareSomethingSelf.Value, value != null);
            }
        }

        /// <summary>
        /// デスクトップ一覧での選択
        /// </summary>
        public PcWindowForShare SelectedDesktopItem
        {
            get { return this.SelectedItem?.ItemType == PcWindowForShare.ItemTypeEnum.DESKTOP ? this.SelectedItem : null; }
            // A null write is ignored when this list shows no selection. For example, when a
            // desktop is picked, the application list may push null into SelectedAppItem; that
            // null is dropped, so the desktop selection survives. A null only clears the selection
            // when this list owned it.
            set { if (value != null || this.SelectedDesktopItem != null) { this.SelectedItem = value; } }
        }

        /// <summary>
        /// アプリケーション一覧での選択
        /// </summary>
        public PcWindowForShare SelectedAppItem
        {
            get { return this.SelectedItem?.ItemType == PcWindowForShare.ItemTypeEnum.APP_WINDOW ? this.SelectedItem : null; }
            // Same guard as SelectedDesktopItem, so a null from the desktop list cannot wipe an
            // application selection.
            set { if (value != null || this.SelectedAppItem != null) { this.SelectedItem = value; } }
        }

        private bool separatorIsEnabled;
        public bool SeparatorIsEnabled
        {
            get { return this.separatorIsEnabled; }
            set { this.SetProperty(ref this.separatorIsEnabled, value); }
        }

        private string shareButtonText;
        public string ShareButtonText
        {
            get { return this.shareButtonText; }
            set { this.SetProperty(ref this.shareButtonText, value); }
        }

        private string shareButtonStyleName;
        public string ShareButtonStyleName
        {
            get { return this.shareButtonStyleName; }
            set { this.SetProperty(ref this.shareButtonStyleName, value); }
        }

        private bool shareButtonIsEnabled;
        public bool ShareButtonIsEnabled
        {
            get { return this.shareButtonIsEnabled; }
            set { this.SetProperty(ref this.shareButtonIsEnabled, value); }
        }

        public PcWindowShareVM(RXLibVM5 rxLibVM5)
        {
            this.RXLibVM5 = rxLibVM5;
            this.IsSharingDesktopEnabled = rxLibVM5.PermissionFeature.IsSharingDesktopEnabled.ToReadOnlyReactiveProperty().AddTo(this.BaseDisposable);
            this.IsSharingApplicationEnabled = rxLibVM5.PermissionFeature.IsSharingApplicationEnabled.ToReadOnlyReactiveProperty().AddTo(this.BaseDisposable);
            this.IsRemotePointerToggleButtonChecked = new ReactiveProperty<bool>(true).AddTo(this.BaseDisposable);
        }

        ~PcWindowShareVM()
        {
            // The finalizer passes false, which skips the managed cleanup inside Dispose(bool).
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
                this.BaseDisposable.Dispose();
            }
        }

        /// <summary>
        /// 共有ボタンを開始状態で表示する(isSelected: 共有対象が選択済みか)
        /// </summary>
        protected void ShowShareStartButton(bool isSelected)
        {
            this.ChangeShareButtonStyle(false, isSelected);
        }

        protected virtual void ChangeShareButtonStyle(bool isShared, bool isSelected)
        {
            // Selected and not sharing gives BlueButton with the start label. Selected and sharing
            // gives RedButton with the stop label. Nothing selected gives a disabled GrayButton,
            // and the label still follows isShared.
            this.ShareButtonStyleName = !isSelected ? "GrayButton" : (isShared ? "RedButton" : "BlueButton");
            this.ShareButtonIsEnabled = isSelected;
            this.ShareButtonText = isShared ? V5LiteCommon.Properties.Resources.LABEL_STOP_SHARE : V5LiteCommon.Properties.Resources.LABEL_START_SHARE;
        }

        /// <summary>
        /// 共有対象一覧をエンジンから取り直し、選択を復帰する
        /// </summary>
        public void UpdateShareList()
        {
            // The old selection is captured before the rebuild, because the rebuild replaces every
            // wrapper object.
            var selected = this.SelectedItem;
            this.RXLibVM5.SharingFeature.UpdateSharingTargetsList();
            this.Desktops.Clear();
            if (this.IsSharingDesktopEnabled.Value)
            {
                foreach (var desktop in this.RXLibVM5.SharingFeature.DesktopCliList)
                {
                    this.Desktops.Add(new PcWindowForShare(desktop));
                }
            }
            this.UpdateAppWindows();
            // The new wrappers are different objects, so the earlier choice is matched by target.
            // If that target is gone, the selection becomes null and the button turns gray.
            this.SelectedItem = this.FindSelectedItem(selected);
            // The separator between the two lists only makes sense when both lists may be filled.
            this.SeparatorIsEnabled = this.IsSharingDesktopEnabled.Value && this.IsSharingApplicationEnabled.Value;
        }

        /// <summary>
        /// アプリケーションウィンドウ一覧を、最後に取得した共有対象一覧から作り直す
        /// </summary>
        protected void UpdateAppWindows()
        {
            // This method does not call UpdateSharingTargetsList, so it reflects the engine's last
            // fetch. It also does not restore the selection.
            this.AppWindows.Clear();
            if (this.IsSharingApplicationEnabled.Value)
            {
                foreach (var window in this.RXLibVM5.SharingFeature.WindowCliList)
                {
                    this.AppWindows.Add(new PcWindowForShare(window));
                }
            }
        }

        /// <summary>
        /// 作り直した一覧の中から、以前の選択と同じ対象を探す(無ければ null)
        /// </summary>
        protected PcWindowForShare FindSelectedItem(PcWindowForShare selected)
        {
            // Desktops are searched before application windows, and the first match wins. Passing
            // null yields whatever IsSameTarget decides for null.
            return this.Desktops.Concat(this.AppWindows).FirstOrDefault(item => item.IsSameTarget(selected));
        }
    }
}
