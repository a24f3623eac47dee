/*
 * Connects translation orders with the library's voice translation calls. Outgoing orders go
 * straight to the library through Order. Incoming operations arrive through the subscription made
 * in the constructor and are handled on the UI dispatcher. Start and change begin voice
 * translation with the current microphone, and stop ends it. Each microphone check takes a fresh
 * MicInfo snapshot. When a start arrives and no microphone is available, a stop order for the
 * local user is sent back and an error message box is shown.
 */
using libv5liteWrapper;
using Reactive.Bindings.Extensions;
using System;
using V5Lite.Models;
using V5LiteCommon;
using Vrms5;
using vrms5cli;

namespace V5Lite.Translation
{
    /// <summary>
    /// ライブラリの翻訳APIを呼び出します。
    /// </summary>
    public class TranslationLibExecutant
    {
        #region Property

        private RXLibVM5 rxLibVM5;

        private MainWindow mainWindow;

        #endregion

        #region Constractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TranslationLibExecutant(RXLibVM5 rxLibVM5, MainWindow mainWindow)
        {
            this.rxLibVM5 = rxLibVM5;
            this.mainWindow = mainWindow;

            // ObserveOnUIDispatcher moves each received operation onto the UI thread.
            // StartTranslateMe needs that thread, because it closes the menu and shows a message
            // box on mainWindow.
            this.rxLibVM5.TranslationFeature.TranscribeOperateReceived.ObserveOnUIDispatcher().Subscribe(OnTranscribeOperateReceived);
        }

        #endregion

        /// <summary>
        /// 翻訳が可能か確認します。
        /// </summary>
        public bool CanStartVoiceTranslation()
        {
            // もし、自分がマイクを持っていないなら
            MicInfo micInfo = new MicInfo(rxLibVM5);
            // This is true only when the library currently reports both a microphone name and a
            // device ID.
            return micInfo.IsAvailable;
        }

        /// <summary>
        /// 翻訳のオーダーをします。
        /// </summary>
        public void Order(OrderTranslationInfo orderTranslationInfo)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] TranslationLibExecutant.Order()");

            // A null order returns here without the exit log line and without calling the library.
            if (orderTranslationInfo == null)
            {
                return;
            }

            // The request object passed here is the one that received the ack and nack handlers
            // when the order was built.
            rxLibVM5.V5Library.TranscribeOperateRequest(orderTranslationInfo.TranscribeOperateRequestObject, orderTranslationInfo.V5TransOperateRequestInfoCli);

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationLibExecutant.Order()");
        }

        /// <summary>
        /// 音声入力デバイスの変更です。
        /// </summary>
        public void OnAudioInDeviceSelected(string id)
        {
            // The microphone is taken from the library's current state. If both a name and a
            // device ID are reported, the running translation switches to that device; otherwise
            // voice translation is stopped.
            MicInfo micInfo = new MicInfo(rxLibVM5);
            if (micInfo.IsAvailable)
            {
                rxLibVM5.V5Library.ChangeMicrophoneInVoiceTranslation(micInfo.Name, micInfo.DeviceId);
            }
            else
            {
                rxLibVM5.V5Library.StopVoiceTranslation(true);
            }
        }

        /// <summary>
        /// 音声入力デバイスが選択解除されたときです。
        /// </summary>
        public void OnAudioInDeviceUnselected()
        {
            rxLibVM5.V5Library.StopVoiceTranslation(true);
        }

        #region Event handler

        /// <summary>
        /// 翻訳オーダーを受信したときです。
        /// </summary>
        private void OnTranscribeOperateReceived(V5TransOperateReceivedCli operationRequest)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] TranslationLibExecutant.OnTranscribeOperateReceived()");

            // どちらかには必ず入っています
            V5TransOperateCli fromOperateCli = operationRequest.fromOperate;
            // Start and change read both sides below without null checks, so those operations need
            // both fromOperate and toOperate to be set. The null checks here guard only the
            // logging.
            V5TransOperateCli toOperateCli = operationRequest.toOperate;
                        
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "Type:{0} FromIsNull:{1} ToIsNull:{2}", operationRequest.type, (fromOperateCli == null), (toOperateCli == null));
                        
            if (fromOperateCli != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "From:[{0}][{1}]", fromOperateCli.displayName, fromOperateCli.participantID);
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "From v:{0} m:{1} rTol:{2}", fromOperateCli.evsatorCode, fromOperateCli.msApiCode, fromOperateCli.isWritingDirectionRightToLeft);
            }

            if (toOperateCli != null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "To:[{0}][{1}]", toOperateCli.displayName, toOperateCli.participantID);
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "To v:{0} m:{1} rTol:{2}", toOperateCli.evsatorCode, toOperateCli.msApiCode, toOperateCli.isWritingDirectionRightToLeft);
            }

            // Change is handled exactly like start, by calling StartTranslateMe with the new pair.
            // Any other type only produces the log lines.
            switch (operationRequest.type)
            {
                case VM5TransOperationType_tag.V5TransOperationTypeStart:
                case VM5TransOperationType_tag.V5TransOperationTypeChange:
                    VM5TranslatorLanguageCli fromLang = new VM5TranslatorLanguageCli(fromOperateCli.evsatorCode, fromOperateCli.msApiCode, fromOperateCli.isWritingDirectionRightToLeft);
                    VM5TranslatorLanguageCli toLang = new VM5TranslatorLanguageCli(toOperateCli.evsatorCode, toOperateCli.msApiCode, toOperateCli.isWritingDirectionRightToLeft);
                    StartTranslateMe(fromLang, toLang);
                    break;
                case VM5TransOperationType_tag.V5TransOperationTypeStop:
                    StopTranslateMe();
                    break;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationLibExecutant.OnTranscribeOperateReceived()");
        }

        /// <summary>
        /// 翻訳を開始します。
        /// </summary>
        private void StartTranslateMe(VM5TranslatorLanguageCli fromLang, VM5TranslatorLanguageCli toLang)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] TranslationLibExecutant.StartTranslateMe()");

            // A fresh snapshot is taken so that the device and mute state at the moment of
            // starting are passed to the library.
            MicInfo micInfo = new MicInfo(rxLibVM5);
            if (micInfo.IsAvailable)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_DEV, "[translation][Non Error] TranslationLibExecutant.StartTranslateMe() micIsMute:{0} micName:{1} micDeviceId:{2} from:{3} to:{4}", micInfo.IsMute,
                                                                                      micInfo.Name, micInfo.DeviceId, fromLang.vCode, toLang.vCode);

                // ライブラリで翻訳を開始！
                rxLibVM5.V5Library.StartVoiceTranslation(fromLang, toLang, micInfo.Name, micInfo.DeviceId, micInfo.IsMute);
            }
            else
            {
                // If the library returns no self participant, or one with an empty ID, nothing
                // further happens: no stop order is sent and no message box is shown.
                string selfParticipantID = null;
                V5ParticipantCli particiant = rxLibVM5.V5Library.GetSelfParticipant();
                if (particiant != null)
                {
                    selfParticipantID = particiant.id;
                }

                if(!string.IsNullOrEmpty(selfParticipantID))
                {
                    // With null handlers, no ack or nack callback is attached to this stop order.
                    StopOrderTranslationInfo stopOrdeer = new StopOrderTranslationInfo(null, null);

                    stopOrdeer.SetFromLang(fromLang.vCode, fromLang.mCode, fromLang.isRightToLeft);
                    stopOrdeer.SetFromParticipantId(selfParticipantID);

                    // 相手も自分
                    stopOrdeer.SetToLang(toLang.vCode, toLang.mCode, toLang.isRightToLeft);
                    // Using the local participant on both sides makes IsForMyself return true for
                    // this order.
                    stopOrdeer.SetToParticipantId(selfParticipantID);

                    // 翻訳を停止するオーダーを送ります。
                    Order(stopOrdeer);

                    // The menu is closed first, so the error message box is not shown on top of an
                    // open menu.
                    mainWindow.CloseMenu();
                    mainWindow.ShowMessageBox(V5LiteCommon.Properties.Resources.TRANSLATION_START_ORDER_FAILUER,
                                              V5LiteCommon.Properties.Resources.LABEL_ILLEGAL_EXCEPTION_TITLE,
                                              Controls.Popups.Common.MessageBoxButtons.OK);
                }
            }

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationLibExecutant.StartTranslateMe()");
        }

        /// <summary>
        /// 翻訳を停止させます。
        /// </summary>
        private void StopTranslateMe()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] TranslationLibExecutant.StopTranslateMe()");

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_DEV, "[translation][Non Error] TranslationLibExecutant.StopTranslateMe()");

            // ライブラリで翻訳を終了
            rxLibVM5.V5Library.StopVoiceTranslation(false);

            Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] TranslationLibExecutant.StopTranslateMe()");
        }

        #endregion
    }
}
