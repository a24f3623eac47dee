using Reactive.Bindings;  // リアクティブプロパティを使うのに必要
using Reactive.Bindings.Extensions;  // AddTo を使うのに必要
using System.Reactive.Linq;
using System.Windows;
using vrms5nlbridge;
using PriteTro.Models;
using PriteTro.Models.BinaryCachingFeature;
using PriteTro.Models.CalendarFeature;
using PriteTro.Models.CaptureFeature;
using PriteTro.Models.ChatFeature;
using PriteTro.Models.ConferenceFeature;
using PriteTro.Models.DocumentFeature;
using PriteTro.Models.ExceptionFeature;
using PriteTro.Models.LoginFeature;
using PriteTro.Models.MassVideoLayoutFeature;
using PriteTro.Models.NewVersionFeature;
using PriteTro.Models.PermissionFeature;
using PriteTro.Models.PictureCache;
using PriteTro.Models.PlatformFeature;
using PriteTro.Models.PlaybackFeature;
using PriteTro.Models.PortalFeature;
using PriteTro.Models.PushMessageFeature;
using PriteTro.Models.ReconnectFeature;
using PriteTro.Models.RecordingFeature;
using PriteTro.Models.SettingsFeature;
using PriteTro.Models.ShareContentsFeature;
using PriteTro.Models.SystemFeature;
using PriteTro.Models.TranslationFeature;
using PriteTro.Models.VideoLayoutFeature;
using PriteTro.Models.VideoPauseFeature;
using PriteTro.Models.WhiteboardFeature;
using PriteTro.Sdk.Common;
using PriteTro.Sdk.Portal;
using PriteTro.Sdk.UploadFile.Common;
using PriteTro.Sdk.Whiteboard.Common;
using Vrms5;

namespace PriteTro.DebugMode
{
    /// <summary>
    /// Exposes the mass video layout flag for the common debug grid.
    /// </summary>
    public class CommonGridVM
    {

        private RXLibVM5 rxLibVM5;

        // --------------------------------------------------
        // プロパティ
        // --------------------------------------------------

        // 大量ビデオで参加者を静止画表示
        public ReactiveProperty<bool> IsParticipantStaticImageOnly { get; private set; }

        // --------------------------------------------------
        // コンストラクタ
        // --------------------------------------------------

        public CommonGridVM(RXLibVM5 rxLibVM5)
        {

            this.rxLibVM5 = rxLibVM5;

            // The same ReactiveProperty instance is shared, not copied, so toggling it here
            // changes the live setting in MassVideoLayoutFeature at once.
            this.IsParticipantStaticImageOnly = this.rxLibVM5.MassVideoLayoutFeature.IsParticipantStaticImageOnly;

        } // end of the constructor


    } // end of the class

} // end of the namespace
