/*
 * Declares the contract for a video view that raises an event with each added renderer and accepts
 * a label, layout rectangle, occupant and a one-byte-marshalled sharing switch.
 */
namespace vrms5cli
{
  public interface IVideoSubscriber {
    delegate void VideoRendererAddedHandler(IVideoRenderer renderer);
    event VideoRendererAddedHandler VideoRendererAddedEvent;
    void setSelfDisplayLabel(string labelText);
    void setLayoutArea(V5VideoRectCli rect);
    void setOccupant(IVideoRenderer newOccupant);
    void changeSharingFunctionSwitch([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value);
  }
}
