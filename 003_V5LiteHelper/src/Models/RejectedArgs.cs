/*
 * Bundles the participant who rejected and the error details into two reactive properties, so a
 * view can bind to them.
 */
using Reactive.Bindings;
using V5LiteConferenceCommon.Models;

namespace V5LiteHelper.Models
{
    public class RejectedArgs
    {
        /**
         * Rejecter information
         */
        public ReactiveProperty<V5ParticipantCli> Rejecter { get; private set; }

        /**
         * Error information
         */
        public ReactiveProperty<V5ErrorInfoCli> ErrorInfo { get; private set; }

        /**
         * Constructor
         * @param rejecter Rejecter information
         * @param errInfo Error information
         */
        public RejectedArgs(V5ParticipantCli rejecter, V5ErrorInfoCli errInfo)
        {
            // DistinctUntilChanged stops a repeated equal value from being reported again.
            // RaiseLatestValueOnSubscribe means a late subscriber gets the constructor value at
            // once.
            this.Rejecter = new ReactiveProperty<V5ParticipantCli>(rejecter, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            this.ErrorInfo = new ReactiveProperty<V5ErrorInfoCli>(errInfo, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        }
    }
}
