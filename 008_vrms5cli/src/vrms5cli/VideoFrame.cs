/*
 * Holds one video frame's width, height, stride and size beside a shared native pixel vector, and
 * lets the frame be emptied in place or disposed, which releases that vector.
 */
using System;
using vrms5tools;


namespace vrms5cli
{
    partial class VideoFrame:IDisposable
    {
        #region Members
        private int width;
        private int height;
        private int stride;
        private int size;
        private readonly SharedPixelVector pixels;
        #endregion

        #region Methods



		/// <summary>
		/// Empties the frame without freeing memory: the four counts drop to zero and the vector's
		/// last pointer is set back to its first, so its length becomes zero while its storage
		/// stays allocated.
		/// </summary>
		public unsafe void clear()
		{
			width = 0;
			height = 0;
			stride = 0;
			size = 0;
			std.PixelVector* vector = pixels.op_MemberSelection();
			vector->_Mylast = vector->_Myfirst;
		}


		public int getWidth() { return width; }
		public int getHeight() { return height; }
		public int getStride() { return stride; }
		public int getSize() { return size; }
		public SharedPixelVector getPixels() { return pixels; }
        #endregion

        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // マネージ リソースを解放
                pixels.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

}
