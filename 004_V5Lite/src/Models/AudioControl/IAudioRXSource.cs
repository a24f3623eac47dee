/*
 * Defines the source contract for self-microphone energy updates and the immutable device-ID and
 * energy pair each update carries. AudioControlFeature consumes this contract and
 * V5AudioEventSinkCli implements it.
 */
using System;

namespace V5Lite.Models.AudioControl
{
    public struct SelfMicrophoneAudioEnergyUpdatedParameter
    {
        public string DeviceId { get; }
        public int AudioEnergy { get; }
        public SelfMicrophoneAudioEnergyUpdatedParameter(string deviceId, int audioEnergy)
        {
            DeviceId = deviceId;
            AudioEnergy = audioEnergy;
        }
        public override string ToString() => $"DeviceId: {DeviceId}, AudioEnergy: {AudioEnergy}";
    }

    public interface IAudioRXSource
    {
        IObservable<SelfMicrophoneAudioEnergyUpdatedParameter> SelfMicrophoneAudioEnergyUpdated { get; }
    }
}
