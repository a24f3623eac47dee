/*
 * Places a call to a legacy video-conference device and reports the outcome. ExecuteCallOut
 * records the user name, maps the protocol enum to a string and hands the address to the library.
 * The result arrives later on the conference feature's CalloutLegacyDeviceResult stream, which the
 * constructor subscribes to on the UI dispatcher. The handler picks a message according to whether
 * a user name was stored, shows it and closes the main menu. The nested enum and item class
 * describe protocol choices for a drop-down.
 */
using System;
using libv5liteWrapper;
using V5LiteCommon;
using V5LiteConnection;
using V5Lite.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite
{
    /// <summary>
    /// レガシデバイスへの発信機能のクラス
    /// </summary>
    public class CallOutLegacyDevice
    {
        // V5LiteCore制御
        private V5Lite.Models.RXLibVM5 rxLibVM5;

        // メイン画面
        private MainWindow mainWindow;
        /// <summary>
        /// 発信に利用されたユーザー
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rxLibVM5">V5Lite操作用</param>
        /// <param name="mainWindow">メイン画面の参照</param>
        public CallOutLegacyDevice(RXLibVM5 rxLibVM5, MainWindow mainWindow)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] CallOutLegacyDevice()");
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;

            // Subscribed once per instance; results are handled on the UI dispatcher because the
            // handler works with the main window.
            this.rxLibVM5.ConferenceFeature.CalloutLegacyDeviceResult
                .ObserveOnUIDispatcher()
                .Subscribe(OnCalloutLegacyDeviceResult);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] CallOutLegacyDevice()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CallOutLegacyDevice()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ~CallOutLegacyDevice()");
            this.Dispose();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ~CallOutLegacyDevice()");
        }

        /// <summary>
        /// メモリ解放処理
        /// </summary>
        public void Dispose()
        {
            // Only writes entry and exit log lines; the finalizer also calls it.
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] Dispose()");
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] Dispose()");
        }

        /// <summary>
        /// ダイヤルアウト
        /// </summary>
        /// <param name="address">ダイヤルアウトする相手のアドレス</param>
        /// <param name="protocol">プロトコル（H.323 または SIP）</param>
        public void ExecuteCallOut(string address, string sipid, ProtocolValues protocol)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ExecuteCallOut() address:{0}, sipid:{1}, protocol:{2}", address, sipid, protocol);
            // The empty user name makes OnCalloutLegacyDeviceResult pick the generic conference
            // messages instead of the address-list ones.
            ExecuteCallOut(string.Empty, address, sipid, protocol);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ExecuteCallOut()");
        }

        /// <summary>
        /// ダイヤルアウト
        /// </summary>
        /// <param name="address">ダイヤルアウトする相手のアドレス</param>
        /// <param name="protocol">プロトコル（H.323 または SIP）</param>
        public void ExecuteCallOut(string userName, string address, string sipid, ProtocolValues protocol)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ExecuteCallOut() userName:{0}, address:{1}, sipid:{2}, protocol:{3}", userName, address, sipid, protocol);
             // Stored so the later result can name the user; each call overwrites it, so the
             // result handler uses whichever name was set last.
             this.UserName = userName;

            // Any value other than SIP, H323 included, becomes "h323"; for example
            // ProtocolValues.SIP gives "sip".
            string _protocol = (protocol == ProtocolValues.SIP) ? "sip" : "h323";
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Call] CalloutLegacyDevice()");
            // Nothing is returned here; success or failure comes back through
            // CalloutLegacyDeviceResult.
            this.rxLibVM5.V5Library.CalloutLegacyDevice(address, _protocol, sipid);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Return] CalloutLegacyDevice()");
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] CallOutLegacyDevice.CallOut()");
        }


        /// <summary>
        /// CalloutLegacyDevice の結果受け取り
        /// </summary>
        /// <param name="args">呼び出し結果と呼び出したアドレス</param>
        private void OnCalloutLegacyDeviceResult(CalloutLegacyDeviceResultArgs args)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] OnCalloutLegacyDeviceResult() result:{0}, address{1}", args.Result, args.Address);

            string msg;

            bool result = args.Result;
            if (this.UserName == string.Empty)
            {
                if (result == true)
                    msg = V5LiteCommon.Properties.Resources.TV_CONFERENCE_CALLED_OUT_SUCCESS;
                else
                    msg = V5LiteCommon.Properties.Resources.TV_CONFERENCE_CALLED_OUT_FAILURE;
            }
            else
            {
                if (result == true)
                {
                    msg = String.Format(V5LiteCommon.Properties.Resources.CALLED_OUT_FOR_ADDRESS_LIST_SUCCESS, UserName);
                }
                else
                {
                    msg = String.Format(V5LiteCommon.Properties.Resources.CALLED_OUT_FOR_ADDRESS_LIST_FAIL, UserName);
                }
            }

            // The message is shown first, then the menu is closed.
            mainWindow.ShowMessageBox(msg);
            mainWindow.CloseMenu();

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] OnCalloutLegacyDeviceResult()");
        }

        /// <summary>
        /// プロトコルの列挙型
        /// </summary>
        public enum ProtocolValues
        {
            H323,
            SIP
        }

        /// <summary>
        /// ドロップダウンリストのアイテムクラス
        /// </summary>
        public class ProtocolItem
        {
            /// <summary> 名前 </summary>
            public string Name { get; private set; }
            /// <summary> プロトコルの値 </summary>
            public ProtocolValues Protocol { get; private set; }

            /// <summary>コンストラクタ</summary>
            public ProtocolItem(string name, ProtocolValues protocol)
            {
                this.Name = name;
                this.Protocol = protocol;
            }
        }
    }
}
