/*
 * Holds one participant's tile: its ParticipantImageVM content, its on-screen rectangle and the
 * order index that VideoAreaVM uses to pick its layout slot.
 */
using System.Windows;
using Reactive.Bindings;
using V5Lite.Models;

namespace V5Lite.MassVideoLayout
{
    /// <summary>
    /// Participantの画像を描画する領域を格納するクラスです。
    /// </summary>
    public class ParticipantImageFrameVM
    {
        /// <summary>
        /// 画像領域の２D座標と幅高さ
        /// </summary>
        public ReactiveProperty<Rect> VideoFrame { get; }

        /// <summary>
        /// 画像領域を持つクラス
        /// </summary>
        public ParticipantImageVM FrameContent { get; }

        /// <summary>
        /// 表示表示順
        /// </summary>
        public ReactiveProperty<int> RenderingOrderIndex { get; }

        public ReactiveProperty<string> DisplayName { get; }

        public ParticipantImageFrameVM(RXLibVM5 rxLibVM5, ParticipantImage participantImage, int renderingOrderIndex)
        {
            RenderingOrderIndex = new ReactiveProperty<int>(renderingOrderIndex);

            FrameContent = new ParticipantImageVM(rxLibVM5, participantImage);
            // Shares the content's DisplayName property object, so both always show the same
            // value; VideoAreaVM keys tiles by it.
            DisplayName = FrameContent.DisplayName;
            // Starts as a zero-sized rect at the origin until a layout pass calls
            // SetLocationAndSize.
            VideoFrame = new ReactiveProperty<Rect>();
        }

        public void SetLocationAndSize(Rect absoluteVideoFrame)
        {
            VideoFrame.Value = absoluteVideoFrame;
        }
    }
}
