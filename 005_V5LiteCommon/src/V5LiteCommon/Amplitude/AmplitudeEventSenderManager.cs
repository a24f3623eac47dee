/*
 * Hands one AmplitudeManager to both the button and selector event senders at once.
 */
namespace V5LiteCommon.Amplitude
{
    public static class AmplitudeEventSenderManager
    {
        public static void SetAmplitudeManager(AmplitudeManager am)
        {
            ButtonBaseEventSender.SetAmplitudeManager(am);
            SelectorEventSender.SetAmplitudeManager(am);
        }
    }
}
