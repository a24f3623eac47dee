using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Forms;
using vrms5tools;
using System.Windows.Controls;

namespace vrms5cli
{
    /// <summary>
    /// ビデオレンダラーインターフェース
    /// </summary>
    public interface IVideoRenderer : IDisposable
    {
        /// <summary>
        /// The bool parameters and returns in this interface use U1 marshalling, so they cross as
        /// one byte to match the native bool.
        /// </summary>
        public delegate void DisposeHandler();
        public delegate void MoveHandler(System.Windows.Rect rect);
        public delegate void RenderHandler();
        public delegate void OccupantChangedHandler([MarshalAs(UnmanagedType.U1)] bool isOccupant);	///< 占有状態変化イベントハンドラ

        /// ビデオレンダラー解放イベント
        /// イベントシンクを登録する際は、null が渡されることを考慮し、デリゲータを用いること。
        /// @ingroup vrms5lite_group
        event DisposeHandler DisposeEvent;

        /// ビデオレンダラー移動予定イベント
        /// ビデオを移動する前に通知
        /// @ingroup vrms5lite_group
        event MoveHandler MoveEvent;

        /// ビデオ描画前
        /// ビデオを描画する前に通知
        /// @ingroup vrms5lite_group
        event RenderHandler RenderEvent;

        /// 占有状態変化イベント
        /// @ingroup vrms5lite_group
        /// IsOccupant()がtrueの場合、当該のビデオはwebcamなどのリソースやstaticImageを使用中
        event OccupantChangedHandler OccupantChangedEvent;

        /// <summary>
        /// 表示領域の取得
        /// @ingroup vrms5lite_group
        /// @return 表示領域の絶対座標とサイズ
        /// </summary>
        System.Windows.Rect getPosition();

        /// <summary>
        /// 表示名の取得
        /// @ingroup vrms5lite_group
        /// @return 表示名
        /// </summary>
        String getDisplayName();

        /// <summary>
        /// 推奨ミラーリング状態
        /// @ingroup vrms5lite_group
        /// @return 推奨ミラーリング状態
        /// @retval true 推奨する
        /// @retval false 推奨しない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsRecommendedMirrorImage();

        /// <summary>
        /// 占有状態
        /// @ingroup vrms5lite_group
        /// @return 占有状態
        /// @retval true 占有している
        /// @retval false 占有していない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsOccupant();

        public enum MediaType
        {
            /// <summary>
            /// Every value except MEDIA_TYPE_VIDEO is application content, such as a shared screen
            /// or file.
            /// </summary>
            MEDIA_TYPE_VIDEO = 0,				///< 動画
            MEDIAL_TYPE_APPLICATION = 1,		///< アプリケーション写真
            Video = MEDIA_TYPE_VIDEO, Participant = MEDIA_TYPE_VIDEO,
            Application = MEDIAL_TYPE_APPLICATION, CONTENT = MEDIAL_TYPE_APPLICATION, SHARING = MEDIAL_TYPE_APPLICATION,
        };

        /// <summary>
        /// メディア種別の取得
        /// @ingroup vrms5lite_public_tag_group
        /// @return メディア種別
        /// </summary>
        MediaType getMediaType();

        /// <summary>
        /// 配置対象とするかを設定する
        /// @ingroup vrms5lite_group
        /// @param[in] value 配置対象に含める場合はtrue、配置対象から外す場合はfalse
        /// </summary>
        void setInLayout([MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// 配置対象とする状態かを取得する
        /// @ingroup vrms5lite_group
        /// @return 配置対象とする状態を返す
        /// @retval true 配置対象とする状態
        /// @retval false 配置対象とする状態ではない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool isInLayout();

        /// <summary>
        /// 最前面に表示對象とするかを設定する
        /// @ingroup vrms5lite_group
        /// @return 最前面に表示對象を返す
        /// @retval true 最前面に表示の対象とする状態
        /// @retval false 最前面に表示の対象としない状態
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool isTopMost();

        /// <summary>
        /// フレーム固定化の要求を出す
        /// @ingroup vrms5lite_group
        /// @param[in] value true で固定化要求、false で固定化要求解除
        /// @retval true 成功
        /// @retval false 失敗
        ///   保持容量超過して固定化に失敗した場合にのみ false を返す。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool frameFixedRequest([MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// フレームが固定化しているか
        /// @ingroup vrms5lite_group
        /// @retval true 固定化している
        /// @retval false 固定化していない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsFixed();

        /// <summary>
        /// 最新フレーム取得
        /// @ingroup vrms5lite_group
        /// 取得大きさは選択者情報の大きさにリサイズされる
        /// @return 最新フレームのフレームバッファ
        /// </summary>
        ImageSource getVideoFrame();


       /// <summary>
       /// 画面共有、ファイル共有の最新フレーム取得
       /// @ingroup vrms5lite_group
       /// @return 最新フレームのフレームバッファ
       /// </summary>
        BitmapSource getStaticImageBitmap();

        /// <summary>
        /// セルフビューか
        /// @ingroup vrms5lite_group
        /// @retval true セルフビューである(カメラ映像など自分に送信している映像を描画している場合はtrue)
        /// @retval false セルフビューではない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSelfView();

        /// <summary>
        /// 既に解放されているか
        /// @ingroup vrms5lite_group
        /// @retval true 解放されている
        /// @retval false 解放されていない
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsDisposed();

        /// <summary>
        /// 参照解除する
        /// @ingroup vrms5lite_group
        /// </summary>
        void Release();

        /// <summary>
        /// Gives the shared-pointer wrapper that owns the native renderer reference.
        /// </summary>
        VideoRendererPtrCli unwrap();

        public class VideoRendererPtrCli : IDisposable
        {
            public void Initialize()
            {
            }

            /// <summary>
            /// The finalizer passes false, so it never disposes the held ptr; only an explicit
            /// Dispose call releases it.
            /// </summary>
            ~VideoRendererPtrCli()// デストラクタ
            {
                Dispose(false);
            }
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                // Other managed objects may be touched only on the disposing path, because during
                // finalization they may already be gone.
                if (disposing)
                {
                    ((IDisposable)ptr).Dispose();
                }
            }
            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
            internal VideoRendererPtrCli(VideoRendererSharedPtr ptr)
            {
                this.ptr = ptr;
            }
            private readonly VideoRendererSharedPtr ptr;
        }
    }
}
