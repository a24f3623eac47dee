/*
 * Sends a JPEG snapshot of the local participant's own video to an image server at a limited rate.
 * The constructor subscribes to conference state and keeps the latest conference id, own
 * participant id, token and an upload client built from the server address; null or blank values
 * are filtered out, so the last good value stays. After AttachRenderer hooks a self-view renderer,
 * each rendered frame posts an upload attempt to the UI dispatcher. That attempt is throttled by
 * UploadInterval, captures and resizes the current frame under rendererLock, and sends it from a
 * thread-pool task.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Reactive.Bindings;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using V5Lite.Models;

namespace V5Lite.MassVideoLayout
{
    class SelfImageUploader
    {
        private RXLibVM5 RXLibVM5 { get; set; }
        private Size MaxImageSize { get; set; }
        private TimeSpan UploadInterval { get; set; }
        private vrms5cli.IVideoRenderer Renderer { get; set; }
        private DateTime LastUploadTime { get; set; }
        private string ParticipantId { get; set; }
        private string ConferenceId { get; set; }
        private string Token { get; set; }
        private MultiPointImageAPI UploadAPI { get; set; }
        
        /// <summary>
        /// Guards Renderer and its event wiring; taken in AttachRenderer, in the queued dispose
        /// cleanup and while capturing a frame.
        /// </summary>
        private object rendererLock = new object();
        
        public SelfImageUploader( RXLibVM5 rxLibVM5, Size maxImageSize, TimeSpan uploadInterval )
        {
            if( rxLibVM5 == null )
            {
                throw new ArgumentNullException( "rxLibVM5 is null." );
            }
            
            RXLibVM5 = rxLibVM5;
            UploadInterval = uploadInterval;
            MaxImageSize = maxImageSize;
            LastUploadTime = DateTime.MinValue;

            // Until conference id, participant id and token are all known, render events are
            // dropped. Until an address arrives, attempts stop at the UploadAPI check.
            RXLibVM5.ConferenceFeature.ConferenceId
                .Where( id => id != null )
                .Do( id => Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#ConferenceId : {0}", id ) )
                .Subscribe( id =>
                {
                    ConferenceId = id;
                } );
            RXLibVM5.ConferenceFeature.SelfParticipant
                .Where( p => p != null )
                .Do( p => Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#ParticipantId : {0}", p.id ) )
                .Subscribe( p =>
                {
                    ParticipantId = p.id;
                } );
            RXLibVM5.ConferenceFeature.MassimageServerAddress
                .Where( massimageServerAddress => !string.IsNullOrWhiteSpace( massimageServerAddress ) )
                .Do( massimageServerAddress => Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#MassimageServerAddress : {0}", massimageServerAddress ) )
                .Subscribe( massimageServerAddress =>
                {
                    InitializeUploadAPI( massimageServerAddress );
                } );
            RXLibVM5.ConferenceFeature.Token
                .Where( token => !string.IsNullOrWhiteSpace( token ) )
                .Do( token => Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#Token : received" ) )
                .Subscribe( token =>
                {
                    Token = token;
                } );
        }

        public void AttachRenderer( vrms5cli.IVideoRenderer renderer )
        {
            if( renderer == null )
            {
                throw new ArgumentNullException( "renderer is null." );
            }
            else if( !renderer.IsSelfView() )
            {
                throw new ArgumentException( "renderer is not selfview." );
            }
            
            Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Debug, "SelfImageUploader#AttachRenderer {0}", renderer.getDisplayName() );

            lock( rendererLock )
            {
                // Unhooking the previous renderer first leaves only one renderer's events driving
                // uploads. Attaching the same renderer again unhooks and rehooks it, so it is not
                // subscribed twice.
                if( Renderer != null )
                {
                    RemoveRendererEventHandler( Renderer );
                }
                AddRendererEventHandler( renderer );
                Renderer = renderer;
            }
        }
        
        private void Renderer_DisposeEvent()
        {
            Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Debug, "SelfImageUploader#Renderer_DisposeEvent" );
            // Captured now so the queued cleanup can tell whether this renderer is still the
            // attached one.
            var disposedRenderer = Renderer;

            // RenderEventとDisposeEventはバックグラウンドで発生するので、メインスレッドに切り替え
            // UIThreadから呼び出すとデッドロックになる可能性があるので注意
            Application.Current.Dispatcher.BeginInvoke( new Action( () =>
            {
                lock( rendererLock )
                {
                    // If AttachRenderer installed a different renderer before this runs, that
                    // renderer stays attached; only the disposed one is unhooked.
                    if( Renderer != null && Renderer == disposedRenderer )
                    {
                        RemoveRendererEventHandler( Renderer );
                        Renderer = null;
                    }
                }
            } ) );
        }

        private void Renderer_RenderEvent()
        {
            if( string.IsNullOrWhiteSpace( ConferenceId ) || string.IsNullOrWhiteSpace( ParticipantId ) || string.IsNullOrWhiteSpace( Token ) )
            {
                return;
            }
            
            // Each frame that passes queues one dispatcher item at Background priority, behind
            // input and rendering work. Throttling happens later, in UploadSelfImage.
            Application.Current.Dispatcher.BeginInvoke( new Action( () =>
            {
                UploadSelfImage();
            } ), DispatcherPriority.Background );
        }
        
        private async void UploadSelfImage()
        {
            if( UploadAPI == null )
            {
                Logging.Instance.Log(
                    V5LiteCommon.VM5LoggingBase.Level.Verbose,
                    "SelfImageUploader#UploadSelfIage UploadAPI : null"
                );
                return;
            }
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now - LastUploadTime;
            // Example: with a five second interval and the last attempt at t = 0 s, a frame at t =
            // 3 s gives 3000 ms and is skipped. One at t = 5 s gives 5000 ms and proceeds.
            if( timeSpan.TotalMilliseconds >= UploadInterval.TotalMilliseconds )
            {
                Logging.Instance.Log(
                    V5LiteCommon.VM5LoggingBase.Level.Verbose,
                    "SelfImageUploader#UploadSelfIage ConferenceId : {0}, ParticipantId : {1}",
                    ConferenceId, ParticipantId
                );
                // Stored before capture, so a missing image or a failed upload still waits a full
                // interval before the next try.
                LastUploadTime = now;
                byte[] imageData = GenerateUploadData();
                if( imageData != null && imageData.Count() > 0 )
                {
                    // Only the network call moves to the thread pool; capture and encoding above
                    // run on the dispatcher thread. Request failures are caught and logged inside
                    // the task rather than thrown.
                    await Task.Run( async () =>
                    {
                        try
                        {
                            var response = await UploadAPI.SetImage(
                                ConferenceId,
                                ParticipantId,
                                Token,
                                imageData
                            );
                            Logging.Instance.Log(
                                V5LiteCommon.VM5LoggingBase.Level.Verbose,
                                "SelfImageUploader#UploadSelfImage UploadAPI response : {0}",
                                response.ToString()
                            );
                        }
                        catch( Exception ex )
                        {
                            Logging.Instance.Log(
                                V5LiteCommon.VM5LoggingBase.Level.Debug,
                                "SelfImageUploader#UploadSelfImage UploadAPI failed : {0}",
                                ex.Message
                            );
                        }
                    } );
                }
            }
        }
        
        private byte[] GenerateUploadData()
        {
            byte[] imageData = null;
        
            // Holding the lock across capture and encoding stops attach or dispose handling from
            // swapping the renderer mid-capture. A null return means no renderer or no image, and
            // the caller skips it.
            lock( rendererLock )
            {
                if( Renderer == null )
                {
                    return null;
                }
                
                // 自画像の取得
                BitmapSource originalImage = null;
                originalImage = Renderer.getStaticImageBitmap();

                // nullが返ってくるときがあるので終了
                if( originalImage == null )
                {
                    return null;
                }
                int width = originalImage.PixelWidth;
                int height = originalImage.PixelHeight;
                
                // 自画像をサーバ仕様の最大サイズに合わせてリサイズ
                double ratio = Math.Min( MaxImageSize.Width / width, MaxImageSize.Height / height );
                TransformedBitmap resizedImage = new TransformedBitmap( originalImage, new ScaleTransform( ratio, ratio ) );

                // 自画像をエンコードしてバイト配列に変換
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add( BitmapFrame.Create( resizedImage ) );
                encoder.QualityLevel = CustomConstants.MassVideoLayout.JPEG_QUALITY_LEVEL;

                using( var ms = new MemoryStream() )
                {
                    encoder.Save( ms );
                    imageData = ms.ToArray();
                }
            }
            return imageData;
        }
        
        private void AddRendererEventHandler( vrms5cli.IVideoRenderer renderer )
        {
            Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#AddRendererEventHandler" );
            
            // The same method groups are used in RemoveRendererEventHandler, so the -= calls there
            // remove exactly these handlers.
            renderer.RenderEvent += Renderer_RenderEvent;
            renderer.DisposeEvent += Renderer_DisposeEvent;
        }
        
        private void RemoveRendererEventHandler( vrms5cli.IVideoRenderer renderer )
        {
            Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Verbose, "SelfImageUploader#RemoveRendererEventHandler" );
            
            renderer.RenderEvent -= Renderer_RenderEvent;
            renderer.DisposeEvent -= Renderer_DisposeEvent;
        }
        
        private void InitializeUploadAPI( string massimageServerAddress )
        {
            Logging.Instance.Log( V5LiteCommon.VM5LoggingBase.Level.Debug, "SelfImageUploader#InitializeUploadAPI rootURI:{0}", massimageServerAddress );
            // A new client with its own NetworkPreference and PersistenceManager is built for
            // every non-blank address received. It replaces the previous client, so later uploads
            // go to the latest server.
            UploadAPI = new MultiPointImageAPI(
                massimageServerAddress,
                new V5Lite.Preferences.NetworkPreference( new PersistenceManager() )
            );
          }
    }
}
