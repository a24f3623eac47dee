/*
 * Keeps a stored maximum video count in step across a preference object, an observable property
 * and the video library. The constructor loads the stored value once and seeds MaxNumberOfVideo
 * from it. Apply reloads from storage, copies the result into MaxNumberOfVideo and passes it to
 * SetMaxParticipants. A value set directly on MaxNumberOfVideo never reaches the library by
 * itself: only what Load reads back is sent. The property is owned by a CompositeDisposable that
 * Dispose releases.
 */
using System;
using System.Reactive.Disposables;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Preferences;

namespace V5Lite.Models
{
    public class VideoLimitationFeature : IDisposable
    {
        private IPersistenceManager persistenceManager;
        /// <summary>
        /// Cached preference instance that Load refreshes; Apply reads the library value from it.
        /// </summary>
        private MaxNumberOfVideoPreferenceOld maxNumberOfVideoPreference;
        // ----------------------------------------------- Properties
        private IRXLibVM5 RXLibVM5 { get; set; }
        /// <summary>
        /// Starts with the stored value; each Apply overwrites it with whatever Load reads back.
        /// </summary>
        public ReactiveProperty<uint> MaxNumberOfVideo { get; private set; }

        // ----------------------------------------------- Local(private) member
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        // ----------------------------------------------- Constructor
        public VideoLimitationFeature(IRXLibVM5 rxLibVM5, IPersistenceManager persistenceManager)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[In] VideoLimitationFeature()");

            this.RXLibVM5 = rxLibVM5;
            this.persistenceManager = persistenceManager;
            this.maxNumberOfVideoPreference = new MaxNumberOfVideoPreferenceOld(this.persistenceManager);
            // Must run before the property is created so it starts with the stored value rather
            // than the preference's unloaded state.
            this.maxNumberOfVideoPreference.Load();
            // Limitation Props
            this.MaxNumberOfVideo = new ReactiveProperty<uint>(this.maxNumberOfVideoPreference.MaxNumberOfVideo)
                .AddTo(Disposable);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[Out] VideoLimitationFeature()");
        }

        /// <summary>
        /// Calls Dispose(false), which releases nothing, so the property is freed only by an
        /// explicit Dispose.
        /// </summary>
        ~VideoLimitationFeature()
        {
            Dispose(false);
        }

        // ----------------------------------------------- Dispose
        /// <summary>
        /// リソースを開放する
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// リソースを開放する
        /// </summary>
        /// <param name="diposing">リソースを開放するかどうかを示す Boolean 値。</param>
        protected virtual void Dispose(bool diposing)
        {
            // Only the explicit path disposes the property, because the finalizer passes false.
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        // ----------------------------------------------- API
        /// <summary>
        /// 現在のMaxNumberOfVideo情報を取得する
        /// </summary>
        /// <returns></returns>
        public MaxNumberOfVideoPreferenceOld GetCurrentPreference()
        {
            // Builds a new preference rather than returning the cached one, so a caller's edits do
            // not change cached state. If MaxNumberOfVideo holds 4, the returned object holds 4.
            return new MaxNumberOfVideoPreferenceOld(this.persistenceManager) { MaxNumberOfVideo = this.MaxNumberOfVideo.Value };
        }

        /// <summary>
        /// MaxNumberOfVideo情報を保存する
        /// </summary>
        /// <param name="maxNumberOfVideoPreference"></param>
        public void Save(MaxNumberOfVideoPreferenceOld maxNumberOfVideoPreference)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[In] VideoLimitationFeature.Save()");
            // A null argument is ignored and nothing is written.
            if (maxNumberOfVideoPreference != null)
            {
                maxNumberOfVideoPreference.Save();
            }
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[Out] VideoLimitationFeature.Save()");
        }

        /// <summary>
        /// Video上限値の設定を適用する
        /// </summary>
        public void Apply()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[In] VideoLimitationFeature.Apply()");

            // Reloading first means the library gets the stored value, including one written by
            // Save after construction.
            this.Load();

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "Apply Video Limitation Setting MaxNumberOfVideo:{0}",
                this.maxNumberOfVideoPreference.MaxNumberOfVideo);

            //V5Libraryへ設定保存
            this.RXLibVM5.V5Library.SetMaxParticipants(this.maxNumberOfVideoPreference.MaxNumberOfVideo);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[Out] VideoLimitationFeature.Apply()");
        }

        // ----------------------------------------------- Local(private) method

        /// <summary>
        /// VideoLimitation設定をロードします
        /// </summary>
        private void Load()
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[In] VideoLimitationFeature.Load()");

            this.maxNumberOfVideoPreference.Load();

            // Assigning Value pushes the reloaded number to subscribers of MaxNumberOfVideo.
            this.MaxNumberOfVideo.Value = this.maxNumberOfVideoPreference.MaxNumberOfVideo;

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.DEBG,
                "[Out] VideoLimitationFeature.Load()");
        }

    }
}
