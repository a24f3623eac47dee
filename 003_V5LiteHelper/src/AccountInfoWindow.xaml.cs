/*
 * Hosts the login view for an AccountInfoWindowVM. The constructor binds the view model, then
 * forwards its close and dialog-request commands through the UI dispatcher, either closing the
 * window or passing the request to a DialogController on DialogBorder. All subscriptions live in
 * one CompositeDisposable, which Dispose releases together with the controller.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Reactive.Bindings.Extensions;
using V5LiteHelper.Dialog;
using V5LiteHelper.RoomList;

namespace V5LiteHelper
{
	/// <summary>
	/// AccountWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class AccountInfoWindow : Window , IDisposable
	{
		DialogController dialogController;
		private CompositeDisposable Disposable { get; } = new CompositeDisposable();

		public AccountInfoWindow(AccountInfoWindowVM vm)
		{
			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] AccountInfoWindow");

			InitializeComponent();

			this.DataContext = vm;

			dialogController = new DialogController(DialogBorder,null,null);

			// Both subscriptions go into Disposable, so after Dispose(true) the view model can no
			// longer close this window or push dialogs into it.
			vm.OnClose.ObserveOnUIDispatcher().Subscribe(_ => Close()).AddTo(Disposable);
			vm.OnShowDialog.ObserveOnUIDispatcher().Subscribe(request => { dialogController.TryShowDialog(request); }).AddTo(Disposable);

			Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] AccountInfoWindow");
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~AccountInfoWindow()
		{
			Dispose(false);
		}
		/// <summary>
		/// デストラクタ領域解放処理
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		protected virtual void Dispose(bool diposing)
		{
			if (diposing)
			{
				if(dialogController != null)
				{
					dialogController.Dispose();
				}
				// Clearing DataContext detaches the XAML bindings from the view model. It also
				// makes Password_PasswordChanged find no view model.
				this.DataContext = null;
				Disposable.Dispose();
			}
		}

		/// <summary>
		/// PasswordBox.Password is not a bindable dependency property, so each edit is copied into
		/// the view model by hand. After Dispose clears DataContext the cast yields null and the
		/// edit is dropped.
		/// </summary>
		private void Password_PasswordChanged(object sender, RoutedEventArgs e)
		{
			var vm = this.DataContext as AccountInfoWindowVM;
			if (vm != null)
			{
				vm.Password.Value = password.Password;
			}
		}
	}
}
