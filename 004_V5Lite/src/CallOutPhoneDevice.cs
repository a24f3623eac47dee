/*
 * Places an outgoing call to a telephone number and shows the outcome in a single message box.
 * ExecuteCallOut stores the number, sends a dial-out request with acknowledge and reject handlers
 * attached, and reacts to the immediate result code. A later reject, or a DialoutFailed event from
 * the conference feature, shows a failure message through the same ShowMessage path, which
 * replaces any box still open.
 */
using System;
using System.Windows;
using libv5liteWrapper;
using V5LiteCommon;
using V5LiteConnection;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Models;
using vrms5cli;
using Reactive.Bindings.Extensions;

namespace V5Lite
{
    /// <summary>
    /// ダイヤルアウト（発信）機能のクラス
    /// </summary>
    public class CallOutPhoneDevice
    {
        /// <summary> V5Lite操作用 </summary>
        private readonly RXLibVM5 rxLibVM5;

        /// <summary> メイン画面 </summary>
        private MainWindow mainWindow;

        /// <summary> 会議と外線の参加者リスト </summary>
        private ConferenceParticipantMasterVM conferenceParticipantMasterVM;

        /// <summary> 外線発信結果を表示するメッセージボックス </summary>
        private IMessageBoxContext msgBox;

        /// <summary>
        /// 接続先の電話番号
        /// </summary>
        private string PhoneNumber { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5">V5Lite操作用</param>
        public CallOutPhoneDevice(RXLibVM5 rxLibVM5, MainWindow mainWindow, ConferenceParticipantMasterVM conferenceParticipantMasterVM)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] CallOutPhoneDevice()");
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;
            this.conferenceParticipantMasterVM = conferenceParticipantMasterVM;

            this.rxLibVM5.ConferenceFeature.DialoutFailed
                .ObserveOnUIDispatcher()
                .Subscribe(OnDialoutFailed);

            // Starts empty so a failure message formatted before any call has a non-null number.
            PhoneNumber = string.Empty;
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] CallOutPhoneDevice()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CallOutPhoneDevice()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ~CallOutPhoneDevice()");
            Dispose();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ~CallOutPhoneDevice()");
        }

        /// <summary>
        /// メモリ解放処理
        /// </summary>
        public void Dispose()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] Dispose()");
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] Dispose()");
        }

        /// <summary>
        /// 外線に対して発信する
        /// </summary>
        /// <param name="userName">ユーザー名</param>
        /// <param name="countryCode">国際電話識別番号</param>
        /// <param name="phoneNumber">電話番号</param>
        /// <returns>false:通信すでに切断 true:通信中発信した</returns>
        public bool ExecuteCallOut(string userName, string countryCode, string phoneNumber)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ExecuteCallOut() userName:{0}, countryCode:{1}, phoneNumber:{2}", userName, countryCode, phoneNumber);
            bool ret = true;

            DialOutRequest request = new DialOutRequest();
            // Both handlers are attached before the request is handed to the library.
            request.OnAck += new DialOutRequest.AckHandler(CallOut_OnAck);
            request.OnNack += new DialOutRequest.NackHandler(CallOut_OnNack);

            // Kept because the reject handler receives no arguments and must still name the
            // number; each call overwrites it.
            this.PhoneNumber = phoneNumber;

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Call] m_libv5lite.SendDialOutRequest({0}, {1}, {2})", request, countryCode, phoneNumber);
            V5DialOutErrorResult_tag result = this.rxLibVM5.V5Library.SendDialOutRequest(request, countryCode, phoneNumber);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Return] m_libv5lite.SendDialOutRequest result:{0}", result); 

            // Only V5_DOR_PARAM returns false, and it shows no message. BUSY and SUCCESS both
            // return true, close the menu and show the failure or success text respectively. Any
            // other code keeps true and shows nothing. For example, BUSY for 0312345678 shows
            // PHONE_CALLED_OUT_FAIL formatted with that number.
            switch (result)
            {
                case V5DialOutErrorResult_tag.V5_DOR_PARAM:     /* イベントパラメータに異常 */
                    ret = false;
                    break;
                case V5DialOutErrorResult_tag.V5_DOR_BUSY:      /* 同一イベント応答中 */
                    ret = true;
                    mainWindow.CloseMenu();
                    ShowMessage(String.Format(V5LiteCommon.Properties.Resources.PHONE_CALLED_OUT_FAIL, PhoneNumber));
                    break;
                case V5DialOutErrorResult_tag.V5_DOR_SUCCESS:   /* 発信成功 */
                    ret = true;
                    mainWindow.CloseMenu();
                    ShowMessage(String.Format(V5LiteCommon.Properties.Resources.PHONE_CALLED_OUT_SUCCESS, PhoneNumber));
                    break;
            }
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ExecuteCallOut()");
            return ret;
        }

        /// <summary>
        /// DialOutRequest 送信成功時に呼ばれる処理
        /// </summary>
        public void CallOut_OnAck()
        {
            // The acknowledgement only logs; the success message was already shown from the
            // SUCCESS result code.
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] CallOut_OnAck()");

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] CallOut_OnAck()");
        }

        /// <summary>
        /// DialOutRequest 送信失敗時に呼ばれる処理
        /// </summary>
        public void CallOut_OnNack()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] CallOut_OnNack()");

            // Uses the stored PhoneNumber, that is, the number from the most recent
            // ExecuteCallOut.
            ShowMessage(String.Format(V5LiteCommon.Properties.Resources.PHONE_CALLED_OUT_FAIL, PhoneNumber));

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] CallOut_OnNack()");
        }
        private void ShowMessage(string message)
        {
            // Invoke runs the body on the UI dispatcher and waits for it to finish, so callers on
            // other threads can use this method.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Closing and clearing the previous box keeps at most one result box open; the
                // field then holds the new box so the next message can close it.
                if (this.msgBox != null)
                {
                    this.msgBox.Close();
                    this.msgBox = null;
                }

                this.msgBox = this.mainWindow.ShowMessageBox(message, null, MessageBoxButtons.OK);
            }));
        }

        private void OnDialoutFailed(string address)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] OnDialoutFailed({0})", address);
            // Formats with the address carried by the event, not the stored PhoneNumber.
            ShowMessage(String.Format(V5LiteCommon.Properties.Resources.PHONE_CALLED_OUT_FAIL, address));
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] OnDialoutFailed()");
        }
    }
}
