/*
 * A login-window variant of the mute command view model that only fills in the three device
 * tooltips. Each tooltip follows the base class's HasCamera, HasMic or HasSpeaker stream and shows
 * an empty string while the device is present, or a no-device warning text otherwise.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using V5Lite.Models;
using V5LiteCommon;
using VM5Logging = V5LiteCommon.VM5LoggingBase;

namespace V5Lite
{
    internal class LoginWindowChangeMuteOnOffCommandVM : ChangeMuteOnOffCommandVM
    {
        public LoginWindowChangeMuteOnOffCommandVM(RXLibVM5 rxLibVM5)
            : base(rxLibVM5)
        {
            // Each emitted text is logged as it passes. The resulting property and its
            // subscription go into the inherited Disposable, so they end when it is disposed.
            this.CameraMuteButtonToolTipText = this.HasCamera
                .Select(has => has ? string.Empty : V5LiteCommon.Properties.Resources.NO_CAMERA_WARNING_TOOL_TIP_TEXT)
                .Do(text => Logging.Instance.Log(VM5Logging.Level.VERBOSE, "LoginWindowChangeMuteOnOffCommandVM#CameraMuteButtonToolTipText : {0}", text))
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);

            this.MicMuteButtonToolTipText = this.HasMic
                .Select(has => has ? string.Empty : V5LiteCommon.Properties.Resources.NO_MIC_WARNING_TOOL_TIP_TEXT)
                .Do(text => Logging.Instance.Log(VM5Logging.Level.VERBOSE, "LoginWindowChangeMuteOnOffCommandVM#MicMuteButtonToolTipText : {0}", text))
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);

            this.SpeakerMuteButtonToolTipText = this.HasSpeaker
                .Select(has => has ? string.Empty : V5LiteCommon.Properties.Resources.NO_SPEAKER_WARNING_TOOL_TIP_TEXT)
                .Do(text => Logging.Instance.Log(VM5Logging.Level.VERBOSE, "LoginWindowChangeMuteOnOffCommandVM#SpeakerMuteButtonToolTipText : {0}", text))
                .ToReadOnlyReactiveProperty()
                .AddTo(this.Disposable);
        }
    }
}
