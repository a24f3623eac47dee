/*
 * Wraps a native video renderer for WPF. Native callbacks reach the instance handlers, mostly
 * through the static on* methods, which store the frame, position, name and flags under lockObj
 * and re-raise them as .NET events. render copies incoming frames into currentFrame at a throttled
 * rate. WPF callers pull frames as WriteableBitmaps through getVideoFrame or getStaticImageBitmap,
 * which size a bitmap to the frame and write its pixels on demand. Release disconnects the seven
 * signal connections, marks the object released so later frame requests return null, and has both
 * bitmaps frozen on their dispatcher threads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace vrms5cli {
    // C#実装 IVideoRenderer
    public partial class VideoRenderer : IVideoRenderer {
        public virtual event IVideoRenderer.DisposeHandler DisposeEvent;
        /// <summary>
        /// The delegate is copied to a local before the null test, so a handler removed on another
        /// thread between the test and the call cannot leave a null to invoke; the other raise_
        /// methods use the same pattern.
        /// </summary>
        protected virtual void raise_DisposeEvent() {
            var handler = DisposeEvent;
            if (handler != null) {
                handler();
            }
        }
        public virtual event IVideoRenderer.MoveHandler MoveEvent;
        protected virtual void raise_MoveEvent(System.Windows.Rect value0) {
            var handler = MoveEvent;
            if (handler != null) {
                handler(value0);
            }
        }
        public virtual event IVideoRenderer.RenderHandler RenderEvent;
        protected virtual void raise_RenderEvent() {
            var handler = RenderEvent;
            if (handler != null) {
                handler();
            }
        }
        public virtual event IVideoRenderer.OccupantChangedHandler OccupantChangedEvent;
        protected virtual void raise_OccupantChangedEvent(bool value0) {
            var handler = OccupantChangedEvent;
            if (handler != null) {
                handler(value0);
            }
        }

        /// <summary>
        /// Each connection links one native signal to a handler here; Release and dispose
        /// disconnect all seven.
        /// </summary>
        private vrms5cli.signals.Connection disposeSignalConnection;
        private vrms5cli.signals.Connection moveSignalConnection;
        private vrms5cli.signals.Connection renderSignalConnection;
        private vrms5cli.signals.Connection displayNameChangedConnection;
        private vrms5cli.signals.Connection recommendedMirrorImageChangedConnection;
        private vrms5cli.signals.Connection isOccupantChangedConnection;
        private vrms5cli.signals.Connection frameFixedChangedConnection;

        private readonly vrms5tools.VideoRendererSharedPtr pImpl;
        private VideoFrame currentFrame;
        /// <summary>
        /// Throttles frame copies. render copies a frame only when decrementing takes this to zero
        /// or below, then sets it to 15; getVideoFrame resets it to 0 after drawing, so the next
        /// frame is copied at once. With no reader, frames 15, 30, 45 and so on after a copy are
        /// taken; with a read after every RenderEvent, every frame is taken.
        /// </summary>
        private int isDirtyCounter;
        /// <summary>
        /// render accepts only frames whose format field equals this value and whose width and
        /// height are positive.
        /// </summary>
        private static uint bgra_format = 1095911234;
        /// <summary>
        /// Guards position, displayName, the flags set by the change handlers, currentFrame,
        /// isDirtyCounter, both bitmaps and isReleased.
        /// </summary>
        private object lockObj;
        private System.Windows.Rect position;
        private IVideoRenderer.MediaType mediaType;
        private string displayName;
        private bool isRecommendedMirrorImage;
        private bool isOccupant;
        private bool isFixed;
        private bool isReleased;
        private bool isSelfView;

        /// <summary>
        /// wBitmap is the live target reused by getVideoFrame; staticImageBitmap is a separate
        /// target that getStaticImageBitmap redraws on every call.
        /// </summary>
        private System.Windows.Media.Imaging.WriteableBitmap wBitmap;
        private System.Windows.Media.Imaging.WriteableBitmap staticImageBitmap;

        /// <summary>
        /// Wraps one bitmap so Dispatcher.Invoke can take the freeze as a parameterless Action.
        /// </summary>
        class WriteableBitmapFreezer {
            public static System.Action CreateAsAction(System.Windows.Media.Imaging.WriteableBitmap writeableBitmap) {
                return new VideoRenderer.WriteableBitmapFreezer(writeableBitmap).Invoke;
            }

            private WriteableBitmapFreezer(System.Windows.Media.Imaging.WriteableBitmap writeableBitmap_) {
                writeableBitmap = writeableBitmap_;
            }

            /// <summary>
            /// CanFreeze is checked first because Freeze throws when the bitmap cannot be frozen.
            /// </summary>
            private void Invoke() {
                var writeableBitmap_ = writeableBitmap;
                if (writeableBitmap_ != null && writeableBitmap_.CanFreeze) {
                    writeableBitmap.Freeze();
                }
            }

            private System.Windows.Media.Imaging.WriteableBitmap writeableBitmap;
        }

        /// <summary>
        /// Runs the freeze on the bitmap's own dispatcher thread and waits for it to finish; a null
        /// bitmap, or a dispatcher that is shutting down, shut down or has a dead thread, is
        /// skipped.
        /// </summary>
        private static void FreezeWriteableBitmap(System.Windows.Media.Imaging.WriteableBitmap writeableBitmap) {
            if (writeableBitmap != null && !writeableBitmap.Dispatcher.HasShutdownStarted && !writeableBitmap.Dispatcher.HasShutdownFinished && writeableBitmap.Dispatcher.Thread.IsAlive) {
                writeableBitmap.Dispatcher.Invoke(VideoRenderer.WriteableBitmapFreezer.CreateAsAction(writeableBitmap));
            }
        }

        private void destruct() {
            Release();
            currentFrame.clear();
        }
        private void finalize() {
            Release();
        }
        public virtual System.Windows.Rect getPosition() {
            Rect result;
            lock (lockObj) {
                result = position;
            }
            return result;
        }
        public virtual string getDisplayName() {
            string result;
            lock (lockObj) {
                result = displayName;
            }
            return result;
        }
        /// <summary>
        /// Read without lockObj, unlike getPosition and getDisplayName; the same holds for
        /// IsOccupant, getMediaType and IsSelfView.
        /// </summary>
        public virtual bool IsRecommendedMirrorImage() {
            return isRecommendedMirrorImage;
        }
        public virtual bool IsOccupant() {
            return isOccupant;
        }
        public virtual IVideoRenderer.MediaType getMediaType() {
            return mediaType;
        }
        /// <summary>
        /// Returns the same bitmap across calls while the frame size is unchanged, and redraws it
        /// only when isDirtyCounter is positive; returns null after Release or when no bitmap can
        /// be built for the current frame size.
        /// </summary>
        public virtual System.Windows.Media.ImageSource getVideoFrame() {
            System.Windows.Media.ImageSource result;
            lock (lockObj) {
                if (isReleased) {
                    result = null;
                    return result;
                }
                System.Windows.Media.Imaging.WriteableBitmap writeableBitmap = getBmp(ref wBitmap);
                if (writeableBitmap == null) {
                    result = null;
                    return result;
                }
                // Resetting to 0 makes the next accepted frame in render be copied immediately
                // instead of waiting out the countdown.
                if (isDirtyCounter > 0) {
                    isDirtyCounter = 0;
                    writeFrameToBmp(writeableBitmap);
                }
                result = writeableBitmap;
            }
            return result;
        }
        /// <summary>
        /// Unlike getVideoFrame, always redraws from currentFrame and leaves isDirtyCounter alone,
        /// so a snapshot does not change the live image's throttling.
        /// </summary>
        public virtual System.Windows.Media.Imaging.BitmapSource getStaticImageBitmap() {
            System.Windows.Media.Imaging.BitmapSource result;
            lock (lockObj) {
                if (isReleased) {
                    result = null;
                    return result;
                }

                System.Windows.Media.Imaging.WriteableBitmap writeableBitmap = getBmp(ref staticImageBitmap);
                if (writeableBitmap == null) {
                    result = null;
                    return result;
                }

                writeFrameToBmp(writeableBitmap);
                result = writeableBitmap;
            }

            return result;
        }
        public virtual bool IsSelfView() {
            return isSelfView;
        }
        // Releaseでは処理を実行済みかを確認してスキップする事があったが不要
        // このクラスの場合はdisposeが呼ばれたか否かを初期化で持っていないのでそれでは不十分
        // Releaseの処理は二重の処理が実行されても問題ないので
        // そもそも呼ばれてもいないdisposeを確認する必要もない。
        public virtual void Release() {
            System.Windows.Media.Imaging.WriteableBitmap videoBmp;
            System.Windows.Media.Imaging.WriteableBitmap staticBmp;
            // Another thread's getter waits on the lock, so it sees either the full old state or
            // isReleased with both fields null.
            lock (lockObj) {
                isReleased = true;
                disposeSignalConnection.Disconnect();
                moveSignalConnection.Disconnect();// モジュール側へのハンドラをシグナルから削除
                renderSignalConnection.Disconnect();
                displayNameChangedConnection.Disconnect();
                recommendedMirrorImageChangedConnection.Disconnect();
                isOccupantChangedConnection.Disconnect();
                frameFixedChangedConnection.Disconnect();

                videoBmp = wBitmap;
                wBitmap = null;

                staticBmp = staticImageBitmap;
                staticImageBitmap = null;
            }
            // wpf描画スレッドがまだ存在している場合、WriteableBitmapの所有権はwpf描画スレッドが解放するようにする
            FreezeWriteableBitmap(videoBmp);
            // These freezes run after the lock is left; Dispatcher.Invoke waits for the dispatcher
            // thread, which may itself be waiting for lockObj in getVideoFrame.
            FreezeWriteableBitmap(staticBmp);
        }

        /// <summary>
        /// Handler for the native dispose signal: disconnects like Release, but takes no lock, does
        /// not set isReleased and leaves the bitmaps, then raises DisposeEvent.
        /// </summary>
        private void dispose() {
            disposeSignalConnection.Disconnect();
            moveSignalConnection.Disconnect();// モジュール側へのハンドラをシグナルから削除
            renderSignalConnection.Disconnect();
            displayNameChangedConnection.Disconnect();
            recommendedMirrorImageChangedConnection.Disconnect();
            isOccupantChangedConnection.Disconnect();
            frameFixedChangedConnection.Disconnect();

            raise_DisposeEvent();
        }
        /// <summary>
        /// Stores the rectangle under lockObj, but raises MoveEvent only after leaving it.
        /// </summary>
        unsafe private void move(Rect* rect) {
            lock (lockObj) {
                position = *rect;
            }
            raise_MoveEvent(*rect);
        }
        /// <summary>
        /// Frames that fail the format or size test are dropped without touching the counter.
        /// RenderEvent is raised while lockObj is still held, so its handlers run inside the lock.
        /// </summary>
        unsafe private void render(VideoRawFrame_tag* frame) {
            if (frame->format == bgra_format && frame->width > 0 && frame->height > 0) {
                lock (lockObj) {
                    if (--isDirtyCounter <= 0) {
                        currentFrame.update(frame);
                        isDirtyCounter = 15;

                        raise_RenderEvent();
                    }
                }
            }
        }
        /// <summary>
        /// Reads a native string object: if the value at byte offset 20 is 16 or more, the text is
        /// reached through the pointer stored at its start; otherwise the bytes at its start are
        /// the text. A value of 15 reads inline, while 16 follows the pointer. The text is
        /// converted from UTF-8.
        /// </summary>
        unsafe private void changeDisplayName(std.bx* dn) {
            lock (lockObj) {
                var p = (sbyte*)dn;
                // 容量が内部バッファを超える場合はヒープ上の文字列を参照する
                if (*(uint*)((byte*)dn + 20) >= 16u) {
                    p = *(sbyte**)dn;
                }
                displayName = libv5liteWrapper.Utf8UnicodeConverter.ToUnicode(p);
            }
        }
        private void chageRecommendedMirrorImage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            lock (lockObj) {
                isRecommendedMirrorImage = value;
            }
        }
        /// <summary>
        /// OccupantChangedEvent is raised while lockObj is held, unlike MoveEvent.
        /// </summary>
        private void changeOccupant([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            lock (lockObj) {
                isOccupant = value;
                raise_OccupantChangedEvent(value);
            }
        }
        private void changeFrameFixed([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            lock (lockObj) {
                isFixed = value;
            }
        }
        /// <summary>
        /// Keeps the bitmap behind the ref when its pixel size matches currentFrame. Otherwise
        /// freezes the old one and builds a Pbgra32 bitmap at the desktop DC's DPI, storing it back
        /// through the ref so the caller's field is updated. Returns null and leaves the old bitmap
        /// in the field when the frame has no positive size or the constructor throws
        /// ArgumentException.
        /// </summary>
        unsafe private System.Windows.Media.Imaging.WriteableBitmap getBmp(ref System.Windows.Media.Imaging.WriteableBitmap pBmpHandle) {
            if (pBmpHandle == null || currentFrame.getWidth() != pBmpHandle.PixelWidth || currentFrame.getHeight() != pBmpHandle.PixelHeight) {
                FreezeWriteableBitmap(pBmpHandle);

                var dc = Module1.GetDC(0);
                var w_dpiX = (double)Module1.GetDeviceCaps(dc, 88/*LOGPIXELSX*/);
                var w_dpiY = (double)Module1.GetDeviceCaps(dc, 90/*LOGPIXELSY*/);
                Module1.ReleaseDC(0, dc);

                var w_pixelWidth = currentFrame.getWidth();
                var w_pixelHeight = currentFrame.getHeight();
                if (w_pixelWidth > 0 && w_pixelHeight > 0) {
                    try {
                        var format = System.Windows.Media.PixelFormats.Pbgra32;
                        pBmpHandle = new System.Windows.Media.Imaging.WriteableBitmap((int)w_pixelWidth, (int)w_pixelHeight, w_dpiX, w_dpiY, format, null);
                        return pBmpHandle;
                    } catch (System.ArgumentException) {
                        return null;
                    }
                }
                return null;
            }
            return pBmpHandle;
        }
        /// <summary>
        /// Writes the whole frame at currentFrame's size and stride. Both callers run getBmp first
        /// under the same lock, so the bitmap already matches the frame's dimensions. The buffer
        /// address is the first pointer-sized value at op_MemberSelection's result.
        /// </summary>
        unsafe private void writeFrameToBmp(System.Windows.Media.Imaging.WriteableBitmap targetBmp) {
            if (targetBmp != null && targetBmp.Width > 0 && targetBmp.Height > 0) {
                var area = new System.Windows.Int32Rect(0, 0, currentFrame.getWidth(), currentFrame.getHeight());
                var pixels = currentFrame.getPixels().op_MemberSelection();
                var bufferStart = new IntPtr(*(void**)pixels);
                targetBmp.WritePixels(area, bufferStart, currentFrame.getSize(), (int)currentFrame.getStride());
            }
        }
        /// <summary>
        /// Static entry points for native signals: each resolves the self pointer through
        /// Module1.dnv and calls the matching instance handler.
        /// </summary>
        unsafe private static void onDispose(msclr.aag* self) {
            global::Module1.dnv(self).dispose();
        }
        unsafe private static void onRender(msclr.aag* self, VideoRawFrame_tag* frame) {
            global::Module1.dnv(self).render(frame);
        }
        unsafe private static void onDisplayNameChanged(msclr.aag* self, std.bx* dn) {
            global::Module1.dnv(self).changeDisplayName(dn);
        }
        unsafe private static void onRecommendedMirrorImageChanged(msclr.aag* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            global::Module1.dnv(self).chageRecommendedMirrorImage(value);
        }
        unsafe private static void onIsOccupantChanged(msclr.aag* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            global::Module1.dnv(self).changeOccupant(value);
        }
        unsafe private static void onFrameFixedChanged(msclr.aag* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value) {
            global::Module1.dnv(self).changeFrameFixed(value);
        }
        /// <summary>
        /// Managed disposal runs Release and clears currentFrame inside the using block, so pImpl
        /// is disposed after them; finalization only runs Release and does not touch pImpl.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                using (pImpl) {
                    destruct();
                }
            } else {
                finalize();
            }
        }

        ~VideoRenderer() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
