// The remote source, remote microphone and transport statistics that the room and participant
// statistics hold. The layout of their native structs is not known here, so the native
// constructors leave the fields at their defaults.
public class V5VidyoRemoteVideoSourceStatisticsInfoCli
{
    public string codecName;
    public uint fpsDecoded;
    public uint height;
    public V5VidyoLocalRendererStreamStatisticsInfoCli[] localRendererStreams = new V5VidyoLocalRendererStreamStatisticsInfoCli[0];
    public uint receiveNetworkBitRate;
    public uint receiveNetworkPacketsLost;
    public uint receiveNetworkPacketsReordered;
    public uint receiveNetworkRecoveredWithFec;
    public long videoDeltaFromAudioMs;
    public uint width;
    internal unsafe V5VidyoRemoteVideoSourceStatisticsInfoCli(V5VidyoRemoteVideoSourceStatisticsInfo* src)
    {
    }
}

public class V5VidyoRemoteMicrophoneStatisticsInfoCli
{
    public string codecName;
    public uint receiveNetworkBitRate;
    public uint receiveNetworkDelay;
    public uint receiveNetworkDroppedPackets;
    public uint receiveNetworkJitter;
    public uint receiveNetworkPacketsConcealed;
    public uint receiveNetworkPacketsLost;
    public uint sampleRateMeasured;
    internal unsafe V5VidyoRemoteMicrophoneStatisticsInfoCli(V5VidyoRemoteMicrophoneStatisticsInfo* src)
    {
    }
}

public class V5VidyoMediaConnectionTransportStatisticsInfoCli
{
    public string addressType;
    public string componentType;
    public string connectionType;
    public string interfaceType;
    public string transportPlugIn;
    internal unsafe V5VidyoMediaConnectionTransportStatisticsInfoCli(V5VidyoMediaConnectionTransportStatisticsInfo* src)
    {
    }
}
