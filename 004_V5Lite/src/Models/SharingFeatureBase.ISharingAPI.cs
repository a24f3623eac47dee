/*
 * Defines the contract SharingFeatureBase uses to reach the sharing library. It covers event
 * streams for remote pointers, sharing start and stop, and the user's own sharing state, plus
 * reactive flags saying which kinds of sharing are allowed. It has direct calls that share a
 * desktop, a window or pushed image data, or stop sharing. It also has will-start and will-stop
 * requests, whose outcome arrives later through the ack and nack handlers on the request object
 * passed in.
 */
namespace V5Lite.Models
{
    using System;
    using vrms5cli;
    using libv5liteWrapper;
    using Vrms5;
    using V5WindowsAndDesktopsCli = global::V5WindowsAndDesktopsCli;
    using WillSharingType = global::vrms5cli.VM5WillSharingType_tag;


    using Reactive.Bindings;

    public partial class SharingFeatureBase
    {
        public interface ISharingAPI
        {
            /// <summary>
            /// SharingFeatureBase re-exposes this stream observed on the UI dispatcher, so an
            /// implementation may raise it from any thread.
            /// </summary>
            IObservable<V5RemotePointer> RemotePointerObjectAdded { get; }
            /// <summary>
            /// WhiteboardMode keeps only items with isSelfShare set and uses their type to move a
            /// preparing request into its sharing state.
            /// </summary>
            IObservable<PublishSharingStateCli> StartSharing { get; }
            IObservable<PublishSharingStateCli> StopSharing { get; }

            /// <summary>
            /// 自ユーザ共有状態変化
            /// </summary>
            IObservable<SharingStateCli> SelfSharingStateChanged { get; }

            /// <summary>
            /// アプリケーションウインドウ共有可否（プロパティ）
            /// </summary>
            ReactiveProperty<bool> IsSharingApplicationEnabled { get; }
            /// <summary>
            /// デスクトップ共有可否（プロパティ）
            /// </summary>
            ReactiveProperty<bool> IsSharingDesktopEnabled { get; }

            /// <summary>
            /// オーバーレイカーソル送信可否（プロパティ）
            /// </summary>
            ReactiveProperty<bool> IsSharingOverlayCursorSendAvailable { get; }
            /// <summary>
            /// ホワイトボードシステム有効(プロパティ)
            /// </summary>
            ReactiveProperty<bool> IsWhiteboardSystemAvailabled { get; }

            /// <summary>
            /// SetSharingAPIType passes false when it selects WhiteboardMode and true when it
            /// selects OldMode, before the new mode is built.
            /// </summary>
            void ChangeSharingFunctionSwitch(bool value);

            ///<summary>
            ///現在行っている自身の共有を中止する
            ///</summary>
            void Unshare();

            /// <summary>
            /// 共有要求をする
            /// </summary>
            /// <param name="desktopId">共有対象</param>
            /// <param name="pointingState">遠隔指示可否</param>
            void ShareSysDesktop(string desktopId, bool pointingState);

            /// <summary>
            /// 共有要求をする
            /// </summary>
            /// <param name="windowId">共有対象</param>
            void ShareAppWindow(string windowId);

            /// <summary>
            /// 任意のイメージデータの共有要求をする
            /// </summary>
            void ShareImageData(int width, int height);
            /// <summary>
            /// SharingFeatureBase supplies 4 bytes per pixel, so size equals width * 4 * height;
            /// for 800 x 600 that is 1,920,000.
            /// </summary>
            void PutShareImage(byte[] data, int width, int height, int size);

            /// <summary>
            /// 共有要求をする（ホワイトボードフラグ有のみ）
            /// </summary>
            /// <param name="request">リクエスト情報</param>
            /// <param name="type">要求するタイプ</param>
            /// <returns>送信状況(送信出来ない場合はfalse)</returns>
            bool WillStartSharingRequest(WillStartSharingRequestObject request, WillSharingType type, bool showCursor);

            /// <summary>
            /// 共有停止要求をする（ホワイトボードフラグ有のみ）
            /// </summary>
            /// <param name="request">リクエスト情報</param>
            /// <param name="type">要求するタイプ</param>
            /// <returns>送信状況(送信出来ない場合はfalse)</returns>
            bool WillStopSharingRequest(WillStopSharingRequestObject request, WillSharingType type);

            /// <summary>
            /// UpdateSharingTargetsList reads both the desktops and the windows collections of the
            /// result.
            /// </summary>
            V5WindowsAndDesktopsCli GetWindowsAndDesktops();
        }
    }
}
