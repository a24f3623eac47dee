/*
 * Receives the library's audio callbacks and republishes self-microphone energy updates as an
 * observable. OnSelfMicrophoneAudioEnergyUpdated logs each callback and pushes a new parameter
 * into a private Subject. Subscribers see updates only through the AsObservable view, so they
 * cannot push values themselves.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace V5Lite.Models.AudioControl
{
    public class V5AudioEventSinkCli : libv5liteWrapper.IV5AudioEventSinkCli, IAudioRXSource, IDisposable
    {
        private CompositeDisposable RxDisposable { get; } = new CompositeDisposable();

        #region IAudioRXSource

        public IObservable<SelfMicrophoneAudioEnergyUpdatedParameter> SelfMicrophoneAudioEnergyUpdated { get; private set; }

        #endregion

        public V5AudioEventSinkCli()
        {
            // The subject's field initializer runs before this body, so the subject already exists
            // when the read-only view is taken.
            this.SelfMicrophoneAudioEnergyUpdated = this.selfMicrophoneAudioEnergyUpdatedSubject.AsObservable();
        }

        #region コールバック

        #region 音声系

        /// <inheritdoc/>
        public void OnSelfMicrophoneAudioEnergyUpdated(string deviceId, int audioEnergy)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "V5AudioEventSinkCli#OnSelfMicrophoneAudioEnergyUpdated deviceId: {0}, audioEnergy: {1}", deviceId, audioEnergy);
            // Subject.OnNext runs subscribers synchronously on whatever thread invokes this
            // callback. AudioControlFeature moves to its dispatcher with ObserveOn.
            this.selfMicrophoneAudioEnergyUpdatedSubject.OnNext(new SelfMicrophoneAudioEnergyUpdatedParameter(deviceId, audioEnergy));
        }

        #endregion

        #endregion コールバック

        #region デストラクタ

        ~V5AudioEventSinkCli()
        {
            this.Dispose(false);
        }

        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                this.RxDisposable.Dispose();
            }
        }

        #endregion

        #endregion

        #region private members

        #region subject

        private Subject<SelfMicrophoneAudioEnergyUpdatedParameter> selfMicrophoneAudioEnergyUpdatedSubject = new Subject<SelfMicrophoneAudioEnergyUpdatedParameter>();

        #endregion

        #endregion
    }
}
