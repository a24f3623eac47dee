/*
 * Receives voice translation errors from the library through the sink interface and raises them
 * again as OnVoiceTranslationErrorEvent on the WPF application dispatcher.
 */
using libv5liteWrapper;
using System;
using System.Windows;
using V5LiteCommon;

namespace V5Lite.Translation
{
    public class VM5VoiceTranslationEventSinkCli : IVM5VoiceTranslationEventSinkCli
    {
        /// <summary>
        /// イベント
        /// </summary>
        public event Action<V5ErrorInfoCli> OnVoiceTranslationErrorEvent;

        #region IVM5VoiceTranslationEventSinkCli の実装

        public void OnVoiceTranslationError(V5ErrorInfoCli errInfo)
        {
            // BeginInvoke queues the work and returns at once, so the library's error callback
            // does not wait for the event handlers to run.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[In] OnVoiceTranslationError()");

                // 通知
                if (OnVoiceTranslationErrorEvent != null)
                {
                    OnVoiceTranslationErrorEvent(errInfo);
                }

                Logging.Instance.Log(VM5LoggingBase.Level.LOG_INFO, "[Out] OnVoiceTranslationError()");
            }));
        }

        #endregion
    }
}
