/*
 * Groups six settable event sink properties in one object; SharingFeature reaches conference
 * sharing notifications through its V5ConferenceEventSinkCli entry.
 */
using V5Lite.Translation;
using V5Lite.Models.AudioControl;

namespace V5Lite.Models
{
	/// <summary>
	/// V5イベント通知受信ハンドラを格納
	/// </summary>
	public class EventSinkClis
	{
		public V5ConferenceEventSinkCli V5ConferenceEventSinkCli { get; set; }
		public V5ChatEventSinkCli V5ChatEventSinkCli { get; set; }
		public V5DeviceEventSinkCli V5DeviceEventSinkCli { get; set; }
		public VM5VoiceTranslationEventSinkCli VM5VoiceTranslationEventSinkCli { get; set; }
		public WBEventSinkCli WBEventSinkCli { get; set; }
		public V5AudioEventSinkCli V5AudioEventSinkCli { get; set; }
	}
}
