/*
 * Holds one frame: update takes its size from the native frame and fills the shared pixel vector.
 */
namespace vrms5cli
{
    // VideoFrame の生成と更新
    partial class VideoFrame
    {
        public VideoFrame()
        {
            pixels = new vrms5tools.SharedPixelVector();
        }

        /// <summary>
        /// BGRA フレームの大きさを取り込み、画素をネイティブの画素ベクタに写す
        /// </summary>
        public unsafe void update(VideoRawFrame_tag* frame)
        {
            width = frame->width;
            height = frame->height;
            // Four bytes per pixel, so a 640×480 frame gives a stride of 2560 and a size of
            // 1228800.
            stride = width * 4;
            size = stride * height;
            NativeMethods.AssignPixels(pixels.op_MemberSelection(), frame);
        }
    }
}
