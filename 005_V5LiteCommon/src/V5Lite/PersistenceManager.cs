/*
 * Stores and reads the application's settings as named values under one fixed key in the current
 * user's registry hive. Each public getter and setter pair maps one setting to a value-name
 * constant. The call goes through RegistryManager, which converts the stored object to the wanted
 * type or falls back to a default. It then reaches RegistryLowLevel, which opens the key, does one
 * read or write and closes it again. Errors inside these two helpers are caught and dropped, so a
 * failed read returns the default and a failed write changes nothing. The system proxy helpers at
 * the end read the Windows Internet Settings key directly rather than the application key.
 */
using System;
using Microsoft.Win32;
using V5Lite.Preferences;
using V5LiteCommon.Extensions;
using System.Collections.Generic;

namespace V5Lite
{
    public class PersistenceManager : IPersistenceManager
    {
        #region Internal class

        /// <summary>
        /// Typed layer over RegistryLowLevel that turns stored objects into strings, bools, enums,
        /// byte arrays or uints. It returns the caller's default when the value is missing or was
        /// stored with a different registry type.
        /// </summary>
        private class RegistryManager
        {
            /// <summary>
            /// Holds no open key handle; every read or write opens and closes the key on its own.
            /// </summary>
            private readonly RegistryLowLevel registory = new RegistryLowLevel();

            /// <summary>
            /// The registry type follows the runtime type of value. An int becomes a DWORD, a
            /// string becomes REG_SZ and a byte[] becomes REG_BINARY. A bool is stored as its text,
            /// so true is written as "True", and GetBoolValue depends on that.
            /// </summary>
            public void SetValue(string valueName, object value)
            {
                registory.SetValue(valueName, value);
            }

            /// <summary>
            /// Cast to int so the value is stored as a DWORD, which GetUintValue unboxes as an int
            /// before turning it back into a uint. For example, 8 is written as DWORD 8.
            /// </summary>
            public void SetValue(string valueName, uint value)
            {
                registory.SetValue(valueName, (int)value);
            }

            /// <summary>
            /// A missing value or missing key yields defaultValue through GetObject. A value of
            /// another registry type, such as a DWORD, makes the string cast throw, and result
            /// keeps defaultValue. With allowEmpty false, a stored null or empty string is also
            /// replaced by defaultValue.
            /// </summary>
            public string GetStringValue(string valueName, string defaultValue, bool allowEmpty = true)
            {
                string result = defaultValue;
                var value = registory.GetObject(valueName,defaultValue);
                try
                {
                    result = (string)value;
                    if (!allowEmpty)
                    {
                        if (string.IsNullOrEmpty(result))
                        {
                            result = defaultValue;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                return result;
            }

            /// <summary>
            /// Matches the stored text without regard to case: "true" or "on" give true, and
            /// "false" or "off" give false. Any other text, such as "yes", and any non-string value
            /// return defaultValue. For example, a stored "On" is lowered to "on" and returns true.
            /// </summary>
            public bool GetBoolValue(string valueName, bool defaultValue)
            {
                bool result = defaultValue;
                // The default's own text ("True" or "False") is used as the string default, so a
                // missing value lowers to "true" or "false" and maps back to defaultValue.
                string value = GetStringValue(valueName,defaultValue.ToString());
                if (value != null)
                {
                    value = value.ToLower();
                    if (value == "true" || value == ValueOn)
                    {
                        result = true;
                    }
                    else if (value == "false" || value == ValueOff)
                    {
                        result = false;
                    }
                }
                return result;
            }

            /// <summary>
            /// T must be an enum whose underlying type is int, or Enum.IsDefined throws an
            /// exception that is not caught here. Only numbers that are declared members are
            /// accepted. With BandWidthValues, a stored 192 gives BPS_192K, while 200 is not
            /// declared and gives defaultValue.
            /// </summary>
            public T GetEnum<T>(string valueName, T defaultValue) where T : struct 
            {
                T result = defaultValue;
                int? value = GetNullableInt(valueName);
                if (value.HasValue && Enum.IsDefined(typeof (T), value.Value))
                {
                    // Going through object lets the boxed int be unboxed as T; this works because
                    // T's underlying type is int.
                    result = (T) (object) value;
                }
                return result;
            }
            
            /// <summary>
            /// Returns null when the value is missing or is not REG_BINARY, because the failed cast
            /// is caught and result stays null.
            /// </summary>
            public byte[] GetByteArrayValue(string valueName)
            {
                byte[] result = null;
                var value = registory.GetObject(valueName, null);
                try
                {
                    result = (byte[])value;
                }
                catch (Exception e)
                {
                }
                return result;
            }

            /// <summary>
            /// A DWORD comes back as a boxed int and unboxes into int?. A missing value stays null.
            /// A string value makes the cast throw, so it also returns null.
            /// </summary>
            private int? GetNullableInt(string valueName)
            {
                int? result = null;
                var value = registory.GetObject(valueName, null);
                try
                {
                    result = (int?)value;
                }
                catch (Exception e)
                {
                }
                return result;
            }
            /// <summary>
            /// The default is passed to GetObject as a boxed uint, and unboxing that as int throws.
            /// So a missing value ends in the catch with result still equal to defaultValue. A
            /// stored DWORD of -1 is reinterpreted as 4294967295. validate is then applied to
            /// whatever result holds, and a rejected value is replaced by defaultValue.
            /// </summary>
            public uint GetUintValue(string valueName, Predicate<uint> validate, uint defaultValue)
            {
                uint result = defaultValue;
                var value = registory.GetObject(valueName, defaultValue);
                try
                {
                    result = (uint)(int)value;
                }
                catch (Exception e)
                {
                }
                // With a null validate, any number that was read is returned unchecked.
                if (validate != null && !validate(result))
                {
                    result = defaultValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Raw access to the single application key under HKEY_CURRENT_USER. Each call opens the
        /// key, performs one operation and closes it.
        /// </summary>
        private class RegistryLowLevel
        {
            /// <summary>
            /// Path relative to HKEY_CURRENT_USER; every application setting is a value of this one
            /// key, so renaming it makes all saved settings unreachable.
            /// </summary>
            private const String KKeyName = @"SOFTWARE\EvsaTor\vrms\vrms5lite";

            /// <summary>
            /// Returns defaultValue when the key cannot be opened, when the value is absent, or
            /// when reading throws.
            /// </summary>
            public object GetObject(string valueName, object defaultValue)
            {
                var result = defaultValue;
                RegistryKey registryKey = OpenForRead();
                if (registryKey == null)
                {
                    return result;
                }
                try
                {
                    result = registryKey.GetValue(valueName,defaultValue);
                }
                catch (Exception e)
                {
                }
                // Reached even when GetValue threw, because the catch above swallows the error, so
                // the handle is released on both paths.
                registryKey.Close();
                return result;
            }

            /// <summary>
            /// A null value writes nothing, so the previous value stays. For example,
            /// SetMicrophoneDeviceName(null) leaves the old device name in place.
            /// </summary>
            public void SetValue(string valueName, object value)
            {
                if (value == null)
                {
                    return;
                }
                // On the first write of a fresh profile, OpenForWrite creates the key.
                RegistryKey registryKey = OpenForWrite();
                if (registryKey == null)
                {
                    return;
                }
                try
                {
                    registryKey.SetValue(valueName, value);
                }
                catch (Exception e)
                {
                }
                registryKey.Close();
            }

            /// <summary>
            /// Opens the key writable and creates it if it does not exist yet. Any error leaves
            /// null, and SetValue then skips the write.
            /// </summary>
            private RegistryKey OpenForWrite()
            {
                RegistryKey registryKey = null;
                try
                {
                    registryKey = Registry.CurrentUser.OpenSubKey(KKeyName, true);
                    if (registryKey == null)
                    {
                        registryKey = Registry.CurrentUser.CreateSubKey(KKeyName);
                    }
                }
                catch (Exception e)
                {

                }
                return registryKey;
            }

            /// <summary>
            /// Opens the key read-only and never creates it, so before anything has been saved this
            /// returns null and every getter returns its default.
            /// </summary>
            private RegistryKey OpenForRead()
            {
                RegistryKey registryKey = null;
                try
                {
                    registryKey = Registry.CurrentUser.OpenSubKey(KKeyName);
                }
                catch (Exception e)
                {

                }
                return registryKey;
            }
        }


        #endregion

        #region SettingValueChanged
        /// <summary>
        /// The argument is one of the public *_VALUE_NAME constants, not a registry value name.
        /// Only the three self-view setters raise this event, and they do so after their write.
        /// </summary>
        public event Action<String> SettingValueChanged;
        /// <summary>
        /// Does nothing when no handler is attached; otherwise handlers run synchronously on the
        /// caller's thread before the setter returns.
        /// </summary>
        private void RaiseSettingValueChanged(String valueName)
        {
            if (SettingValueChanged != null)
            {
                SettingValueChanged(valueName);
            }
        }
        #endregion
        #region Values name

        /// <summary>
        /// Each constant is the registry value name for one setting. Changing a name makes any
        /// earlier saved value unreadable, and the getter falls back to its default.
        /// </summary>
        private const String KApplicationUUID = "applicationUUID";
        private const String KMicrophoneMuteStateValueName = "microphoneState";
        private const String KMicrophoneDeviceNameValueName = "microphoneDeviceName";
        private const String KSpeakerMuteStateValueName = "speakerState";
        private const String KSpeakerDeviceNameValueName = "speakerDeviceName";
        private const String KCameraMuteStateValueName = "cameraState";
        private const String KCameraDeviceNameValueName = "cameraDeviceName";
        private const String KVideoModeIsFlatValueName = "videoModeIsFlat";
        /// <summary>
        /// Extra spellings GetBoolValue accepts besides "true" and "false"; the setters in this
        /// class store bools, which are written as "True" or "False".
        /// </summary>
        private const String ValueOn = "on";
        private const String ValueOff = "off";
        private const string KShowFirstGuidanceValueName = "showFirstGuidance";
        private const string KServerURLValueName = "serverURL";
        private const string KEnableDRFeatureValueName = "enableDRFeature";
        private const string KDRServiceStatusSiteAddressValueName = "drServiceStatusSiteAddress";
        private const string KDRTargetPortalAddressValueName = "drTargetPortalAddress";
        private const string KUseTcpValueName = "useTcp";
        private const string KUseWebProxyValueName = "useWebProxy";
        private const string KUseWebProxySecureValueName = "useWebProxySecure";
        private const string KProxyHostValueName = "proxyHost";
        private const string KProxyPortValueName = "proxyPort";
        private const string KUsePasswordAuthenticationValueName = "usePasswordAuthentication";
        private const string KProxyUserIdValueName = "proxyUserId";
        private const string KProxyPasswordValueName = "proxyPassword";
        private const string KUseInternetSettingKey = "useInternetSetting";
        private const string KVideoQualityValueName = "videoQuality";
        private const string KIsAdvancedBandWidthSettingValueName = "isAdvancedBandWidthSetting";
        private const string KSendBandWidthValueName = "sendBandWidth";
        private const string KReceiveBandWidthValueName = "receiveBandWidth";
        private const string KMaxNumberOfVideoValueName = "maxNumberOfVideo";
        private const string KVideoQualityCpuUsageAutoLimitterEnableName = "videoQualityCpuUsageAutoLimitterEnable";
        private const string KAudioAGCValueName = "audioAGC";
        private const string KEchoCancellationValueName = "echoCancellation";
        private const string KUpdateNotificationValueName = "UpdateNotification";
        private const string KDisplaySelfViewKey = "displaySelfView";
        private const string KAlwaysShowSelfViewKey = "alwaysShowSelfView";
        private const string KFlipSelfViewKey = "flipSelfView";
        private const string KShowNotificationValueName = "showNotification";
        private const string KIsShowParticipantNameValueName = "isShowParticipantName";
        private const string KIsParticipantViewUniformViewKey = "isParticipantViewUniform";
        /// <summary>
        /// These value names are public so that code outside the class can refer to them. The crash
        /// entries are only read here.
        /// </summary>
        public const string KCrashHelper = "crashHelper";
        public const string KCrashConference = "crashConference";
        public const string KPortalUserCredentials = "portalUserCredentials2";
        public const string KRoomListBookmarks = "roomListBookmarks";
        public const string KAllows30Fps = "allows30fps";
        public const string KAllowsFullHd = "allowFullHD";
        public const string KAllowsRemoteCameraViewOriginalSize = "allowRemoteCameraViewOriginalSize";
        public const string KConvertWBPDFToBiggerBMPForLegacy = "convertWBPDFToBiggerBMPForLegacy";
        public const string KConvertWBPDFToMonitorScaledBMPForMyself = "convertWBPDFToMonitorScaledBMPForMyself";

        #endregion

        #region static const public variables
        /// <summary>
        /// Names sent through SettingValueChanged. They differ in case from the registry names, for
        /// example "DisplaySelfView" against "displaySelfView", so handlers must compare against
        /// these constants.
        /// </summary>
        public const string DISPLAY_SELF_VIEW_VALUE_NAME     = "DisplaySelfView";
        public const string ALWAYS_SHOW_SELF_VIEW_VALUE_NAME = "AlwaysShowSelfView";
        public const string FLIP_SELF_VIEW_VALUE_NAME = "FlipSelfView";
        #endregion

        /// <summary>
        /// One shared instance serves every getter and setter; it keeps no key open between calls.
        /// </summary>
        private readonly RegistryManager manager = new RegistryManager();
        #region Member functions

        /// <summary>
        /// The first call with no stored id creates a new GUID string and writes it; later calls
        /// read the same string back. Both missing and empty values count as absent.
        /// </summary>
        public String GetUUID()
        {
            string result = manager.GetStringValue(KApplicationUUID, string.Empty, true);
            if (String.IsNullOrEmpty(result))
            {
                result = Guid.NewGuid().ToString();
                manager.SetValue(KApplicationUUID, result);
            }
            return result;
        }

        /// <summary>
        /// The mute states for microphone, speaker and camera default to false when nothing is
        /// stored. Their device names default to null, so "never chosen" can be told apart from a
        /// stored name. Because a null write is ignored, a saved name can only be replaced, not
        /// cleared back to null.
        /// </summary>
        public bool GetMicrophoneMuteState()
        {
            return manager.GetBoolValue(KMicrophoneMuteStateValueName, false);
        }

        public void SetMicrophoneMuteState(bool state)
        {
            manager.SetValue(KMicrophoneMuteStateValueName, state);
        }

        public string GetMicrophoneDeviceName()
        {
            return manager.GetStringValue(KMicrophoneDeviceNameValueName, null);
        }

        public void SetMicrophoneDeviceName(string deviceName)
        {
            manager.SetValue(KMicrophoneDeviceNameValueName, deviceName);
        }

        public bool GetSpeakerMuteState()
        {
            return manager.GetBoolValue(KSpeakerMuteStateValueName, false);
        }

        public void SetSpeakerMuteState(bool state)
        {
            manager.SetValue(KSpeakerMuteStateValueName, state);
        }

        public string GetSpeakerDeviceName()
        {
            return manager.GetStringValue(KSpeakerDeviceNameValueName, null);
        }

        public void SetSpeakerDeviceName(string deviceName)
        {
            manager.SetValue(KSpeakerDeviceNameValueName, deviceName);
        }

        public bool GetCameraMuteState()
        {
            return manager.GetBoolValue(KCameraMuteStateValueName, false);
        }

        public void SetCameraMuteState(bool state)
        {
            manager.SetValue(KCameraMuteStateValueName, state);
        }

        public string GetCameraDeviceName()
        {
            return manager.GetStringValue(KCameraDeviceNameValueName, null);
        }

        public void SetCameraDeviceName(string deviceName)
        {
            manager.SetValue(KCameraDeviceNameValueName, deviceName);
        }

        public bool GetVideoModeIsFlat()
        {
            return manager.GetBoolValue(KVideoModeIsFlatValueName, false);
        }

        public void SetVideoModeIsFlat(bool state)
        {
            manager.SetValue(KVideoModeIsFlatValueName, state);
        }

        /// <summary>
        /// Defaults to true, so it reads as true until false has been stored.
        /// </summary>
        public bool GetShowFirstGuidance()
        {
            return manager.GetBoolValue(KShowFirstGuidanceValueName, true);
        }
        public void SetShowFirstGuidance(bool state)
        {
            manager.SetValue(KShowFirstGuidanceValueName, state);
        }

        /// <summary>
        /// allowEmpty is false here, so a stored empty string also falls back to the built-in
        /// default address. The two DR addresses below return a stored empty string as it is.
        /// </summary>
        public string GetServerURL()
        {
            return manager.GetStringValue(KServerURLValueName, "https://meeting.example", false);
        }

        public void SetServerURL(string url)
        {
            manager.SetValue(KServerURLValueName, url);
        }

        /// <summary>
        /// Uses the default allowEmpty of true: a missing value gives the built-in address, but a
        /// stored "" is returned as "".
        /// </summary>
        public string GetDRServiceStatusSiteAddress()
        {
            return manager.GetStringValue(KDRServiceStatusSiteAddressValueName, "https://meeting-status.example");
        }

        public void SetDRServiceStatusSiteAddress(string address)
        {
            manager.SetValue(KDRServiceStatusSiteAddressValueName, address);
        }

        public string GetDRTargetPortalAddress()
        {
            return manager.GetStringValue(KDRTargetPortalAddressValueName, "https://meeting.example");
        }

        public void SetDRTargetPortalAddress(string address)
        {
            manager.SetValue(KDRTargetPortalAddressValueName, address);
        }

        /// <summary>
        /// Defaults to true when nothing is stored.
        /// </summary>
        public bool GetEnableDRFeature()
        {
            return manager.GetBoolValue(KEnableDRFeatureValueName, true);
        }

        public void SetEnableDRFeature(bool use)
        {
            manager.SetValue(KEnableDRFeatureValueName, use);
        }

        public bool GetUseTcp()
        {
            return manager.GetBoolValue(KUseTcpValueName, false);
        }

        public void SetUseTcp(bool use)
        {
            manager.SetValue(KUseTcpValueName, use);
        }

        public bool GetUseWebProxy()
        {
            return manager.GetBoolValue(KUseWebProxyValueName, false);
        }

        public void SetUseWebProxy(bool use)
        {
            manager.SetValue(KUseWebProxyValueName, use);
        }

        public bool GetUseWebProxySecure()
        {
            return manager.GetBoolValue(KUseWebProxySecureValueName, false);
        }

        public void SetUseWebProxySecure(bool use)
        {
            manager.SetValue(KUseWebProxySecureValueName, use);
        }

        /// <summary>
        /// Backed by the value named "useInternetSetting"; the method name and the value name
        /// differ.
        /// </summary>
        public bool GetUseSystemProxySetting()
        {
            return manager.GetBoolValue(KUseInternetSettingKey, false);
        }


        public void SetUseSystemProxySetting(bool use)
        {
            manager.SetValue(KUseInternetSettingKey, use);
        }

        /// <summary>
        /// ValidServerAddress is applied both when reading and when writing, so a value placed in
        /// the registry by other means still passes through it on read.
        /// </summary>
        public string GetProxyHost()
        {
            return manager.GetStringValue(KProxyHostValueName, string.Empty).ValidServerAddress();

        }

        public void SetProxyHost(string proxyHost)
        {
            manager.SetValue(KProxyHostValueName, proxyHost.ValidServerAddress());
        }

        /// <summary>
        /// The port is kept as free text; nothing here checks that it is numeric.
        /// </summary>
        public string GetProxyPort()
        {
            return manager.GetStringValue(KProxyPortValueName, string.Empty);
        }

        public void SetProxyPort(string proxyPort)
        {
            manager.SetValue(KProxyPortValueName, proxyPort);
        }

        public bool GetUsePasswordAuthentication()
        {
            return manager.GetBoolValue(KUsePasswordAuthenticationValueName, false);
        }
        public void SetUsePasswordAuthentication(bool use)
        {
            manager.SetValue(KUsePasswordAuthenticationValueName, use);
        }

        public string GetProxyUserId()
        {
            return manager.GetStringValue(KProxyUserIdValueName, string.Empty);
        }

        public void SetProxyUserId(string userId)
        {
            manager.SetValue(KProxyUserIdValueName, userId);
        }

        /// <summary>
        /// Returns the stored bytes unchanged, or null if none were saved. Encryption and
        /// decryption happen in NetworkPreference through Cipher, not here.
        /// </summary>
        public byte[] GetProxyPassword()
        {
            return manager.GetByteArrayValue(KProxyPasswordValueName);
        }

        public void SetProxyPassword(byte[] password)
        {
            manager.SetValue(KProxyPasswordValueName, password);
        }

        /// <summary>
        /// Defaults to AUTO. Only stored numbers 0 to 5 are accepted, because GetEnum checks
        /// Enum.IsDefined.
        /// </summary>
        public BandWidthPreference.VideoQualityValues GetVideoQuality()
        {
            return manager.GetEnum(KVideoQualityValueName, BandWidthPreference.VideoQualityValues.AUTO);
        }

        /// <summary>
        /// The int goes through the object overload and is stored as a DWORD, the form GetEnum can
        /// read back.
        /// </summary>
        public void SetVideoQuality(int quality)
        {
            manager.SetValue(KVideoQualityValueName, (int)quality);
        }

        public bool GetIsAdvancedBandWidthSetting()
        {
            return manager.GetBoolValue(KIsAdvancedBandWidthSettingValueName, false);
        }

        public void SetIsAdvancedBandWidthSetting(bool isAdvanced)
        {
            manager.SetValue(KIsAdvancedBandWidthSettingValueName, isAdvanced);
        }

        /// <summary>
        /// Defaults to NO_LIMIT. A stored number must equal a declared member exactly: 1228 gives
        /// BPS_1_2M, but 1200 gives NO_LIMIT.
        /// </summary>
        public BandWidthPreference.BandWidthValues GetSendBandWidth()
        {
          return manager.GetEnum(KSendBandWidthValueName, BandWidthPreference.BandWidthValues.NO_LIMIT);
        }

        public void SetSendBandWidth(int sendBandWidth)
        {
            manager.SetValue(KSendBandWidthValueName, sendBandWidth);
        }

        public BandWidthPreference.BandWidthValues GetReceiveBandWidth()
        {
            return manager.GetEnum(KReceiveBandWidthValueName, BandWidthPreference.BandWidthValues.NO_LIMIT);
        }

        public void SetReceiveBandWidth(int receiveBandWidth)
        {
            manager.SetValue(KReceiveBandWidthValueName, receiveBandWidth);
        }

        /// <summary>
        /// Accepts stored counts from 0 to 16 and returns 8 otherwise. For example, a stored 12
        /// returns 12, a stored 20 returns 8, and a missing value returns 8.
        /// </summary>
        public uint GetMaxNumberOfVideo()
        {
            return manager.GetUintValue(KMaxNumberOfVideoValueName, x => { return x >= 0 && x <= 16; }, 8);
        }

        /// <summary>
        /// Picks the uint overload, so the count is stored as a DWORD.
        /// </summary>
        public void SetMaxNumberOfVideo(uint maxNumberOfVideo)
        {
            manager.SetValue(KMaxNumberOfVideoValueName, maxNumberOfVideo);
        }

        /// <summary>
        /// Like the audio, notification, participant-name and echo settings below, this defaults to
        /// true when missing.
        /// </summary>
        public bool GetVideoQualityCpuUsageAutoLimitterEnable()
        {
            return manager.GetBoolValue(KVideoQualityCpuUsageAutoLimitterEnableName, true);
        }

        public void SetVideoQualityCpuUsageAutoLimitterEnable(bool value)
        {
            manager.SetValue(KVideoQualityCpuUsageAutoLimitterEnableName, value);
        }


        public bool GetAudioAGC()
        {
            return manager.GetBoolValue(KAudioAGCValueName, true);
        }

        public void SetAudioAGC(bool value)
        {
            manager.SetValue(KAudioAGCValueName, value);
        }

        public bool GetShowNotification()
        {
            return manager.GetBoolValue(KShowNotificationValueName, true);
        }

        public void SetShowNotification(bool value)
        {
            manager.SetValue(KShowNotificationValueName, value);
        }

        public bool GetIsShowParticipantName()
        {
            return manager.GetBoolValue(KIsShowParticipantNameValueName, true);
        }

        public void SetIsShowParticipantName(bool value)
        {
            manager.SetValue(KIsShowParticipantNameValueName, value);
        }

        public bool GetEchoCancellation()
        {
            return manager.GetBoolValue(KEchoCancellationValueName, true);
        }

        public void SetEchoCancellation(bool value)
        {
            manager.SetValue(KEchoCancellationValueName, value);
        }

        /// <summary>
        /// Read-only here; defaults to true.
        /// </summary>
        public bool GetUpdateNotification()
        {
            return manager.GetBoolValue(KUpdateNotificationValueName, true);
        }

        // DisplaySelfView
        public bool GetDisplaySelfView()
        {
            return manager.GetBoolValue(KDisplaySelfViewKey, true);
        }

        /// <summary>
        /// Writes first and raises the event afterwards, so a handler that calls GetDisplaySelfView
        /// sees the new value.
        /// </summary>
        public void SetDisplaySelfView(bool value)
        {
            manager.SetValue(KDisplaySelfViewKey, value);
            RaiseSettingValueChanged(DISPLAY_SELF_VIEW_VALUE_NAME);
        }

        // AlwaysShowSelfView
        public bool GetAlwaysShowSelfView()
        {
            return manager.GetBoolValue(KAlwaysShowSelfViewKey, true);
        }

        /// <summary>
        /// Same write-then-notify order as SetDisplaySelfView.
        /// </summary>
        public void SetAlwaysShowSelfView(bool value)
        {
            manager.SetValue(KAlwaysShowSelfViewKey, value);
            RaiseSettingValueChanged(ALWAYS_SHOW_SELF_VIEW_VALUE_NAME);
        }

        // FlipSelfView
        public bool GetFlipSelfView()
        {
            return manager.GetBoolValue(KFlipSelfViewKey, true);
        }

        /// <summary>
        /// Same write-then-notify order as SetDisplaySelfView.
        /// </summary>
        public void SetFlipSelfView(bool value)
        {
            manager.SetValue(KFlipSelfViewKey, value);
            RaiseSettingValueChanged(FLIP_SELF_VIEW_VALUE_NAME);
        }

        /// <summary>
        /// Defaults to false, and the setter raises no change event.
        /// </summary>
        public bool GetIsParticipantViewUniform()
        {
            return manager.GetBoolValue(KIsParticipantViewUniformViewKey, false);
        }

        public void SetIsParticipantViewUniform(bool value)
        {
            manager.SetValue(KIsParticipantViewUniformViewKey, value);
        }

        /// <summary>
        /// Both crash entries default to an empty string when nothing is stored.
        /// </summary>
        public string GetCrashHelper()
        {
            return manager.GetStringValue(KCrashHelper, string.Empty);
        }

        public string GetCrashConference()
        {
            return manager.GetStringValue(KCrashConference, string.Empty);
        }

        /// <summary>
        /// Returns raw stored bytes, or null when the value is missing or not binary.
        /// </summary>
        public byte[] GetPortalUserCredentials()
        {
            return manager.GetByteArrayValue(KPortalUserCredentials);
        }

        public void SetPortalUserCredentials(byte[] userCredentials)
        {
            manager.SetValue(KPortalUserCredentials,userCredentials);
        }

        public byte[] GetRoomListBookmarks()
        {
            return manager.GetByteArrayValue(KRoomListBookmarks);
        }

        public void SetRoomListBookmarks(byte[] bookmarks)
        {
            manager.SetValue(KRoomListBookmarks,bookmarks); 
        }

        /// <summary>
        /// This and the following allow and whiteboard conversion flags all default to false.
        /// </summary>
        public bool GetAllow30Fps()
        {
            return manager.GetBoolValue(KAllows30Fps,false);
        }

        public void SetAllow30Fps(bool allows)
        {
            manager.SetValue(KAllows30Fps, allows);
        }

        public bool GetAllowFullHd()
        {
            return manager.GetBoolValue(KAllowsFullHd,false);
        }

        public void SetAllowFullHd(bool allows)
        {
            manager.SetValue(KAllowsFullHd, allows);
        }

        public bool GetAllowRemoteCameraViewOriginalSize()
        {
            return manager.GetBoolValue(KAllowsRemoteCameraViewOriginalSize,false);
        }

        public void SetAllowRemoteCameraViewOriginalSize(bool allows)
        {
            manager.SetValue(KAllowsRemoteCameraViewOriginalSize, allows);
        }

        public bool GetConvertWBPDFToBiggerBMPForLegacy()
        {
            return manager.GetBoolValue(KConvertWBPDFToBiggerBMPForLegacy,false);
        }

        public void SetConvertWBPDFToBiggerBMPForLegacy(bool biggerBitmap)
        {
            manager.SetValue(KConvertWBPDFToBiggerBMPForLegacy, biggerBitmap);
        }

        public bool GetConvertWBPDFToMonitorScaledBMPForMyself()
        {
            return manager.GetBoolValue(KConvertWBPDFToMonitorScaledBMPForMyself,false);
        }

        public void SetConvertWBPDFToMonitorScaledBMPForMyself(bool biggerBitmap)
        {
            manager.SetValue(KConvertWBPDFToMonitorScaledBMPForMyself, biggerBitmap);
        }

        /// <summary>
        /// プロキシ設定取得
        /// </summary>
        /// <returns>プロキシ設定</returns>
        private Dictionary<String, String> LoadProxySettings()
        {
            // Builds a map from protocol name to "host:port" from the current user's Internet
            // Settings. The map is empty when the key is missing, when ProxyEnable is missing or
            // "0", or when ProxyServer is missing.
            String keyName = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyName, true);
            Dictionary<String, String> proxies = new Dictionary<String, String>();

            if (rkey != null)
            {
                // ToString turns the stored value into text, so the check against "0" works for
                // the DWORD form.
                Object proxyEnable = rkey.GetValue("ProxyEnable");
                if (proxyEnable != null)
                {
                    if (proxyEnable.ToString() == "0")
                    {
                        return proxies;
                    }

                    Object proxyServer = rkey.GetValue("ProxyServer");
                    if (proxyServer != null)
                    {
                        Object appConnectProxyServer = rkey.GetValue("ProxyServer");
                        if (appConnectProxyServer != null)
                        {
                            if (appConnectProxyServer.ToString() == "0")
                            {
                                return proxies;
                            }

                            // 変数の中にセミコロンがある場合
                            if (proxyServer.ToString().Contains(";"))
                            {
                                // セミコロンで分割して１つずつ判定
                                String[] list = proxyServer.ToString().Split(';');
                                // For "http=a:80;https=b:443", this loop yields http mapped to
                                // "a:80" and https mapped to "b:443". Parts without '=' are
                                // skipped, and only the first two pieces of each split are used.
                                foreach (String s in list)
                                {
                                    // 変数の中に＝がある場合
                                    if (s.Contains("="))
                                    {
                                        // ＝で分割する
                                        String[] proxy = s.Split('=');

                                        // httpとhttpsの値を取得し、辞書型に格納する
                                        if (proxy[0] != String.Empty && proxy[1] != String.Empty)
                                        {
                                            proxies.Add(proxy[0], proxy[1]);
                                        }
                                    }
                                }
                            }
                            // A single "protocol=host:port" entry is stored under its protocol only.
                            else if (proxyServer.ToString().Contains("="))
                            {
                                // "https=b:443" yields only an https entry, so
                                // GetSystemProxyServerName(false) then finds no http entry and
                                // returns "".
                                String[] proxy = proxyServer.ToString().Split('=');
                                if (proxy[0] != String.Empty && proxy[1] != String.Empty)
                                {
                                    proxies.Add(proxy[0], proxy[1]);
                                }
                            }
                            // 変数の中にセミコロンがない場合、httpとhttpsの値はどちらも同じなので取得し、辞書型に格納する
                            else
                            {
                                // "proxy:8080" yields both http and https mapped to "proxy:8080".
                                proxies.Add("http", proxyServer.ToString());
                                proxies.Add("https", proxyServer.ToString());
                            }
                        }
                    }
                }
            }
            return proxies;
        }

        /// <summary>
        /// プロキシ名アドレス取得
        /// </summary>
        /// <param name="isSecure">Secure設定true有効、false無効</param>
        /// <returns>プロキシ名アドレス</returns>
        public string GetSystemProxyServerName(bool isSecure)
        {
            // プロキシ情報取得
            Dictionary<String, String> proxies = LoadProxySettings();
            // The ContainsKey guards keep this at String.Empty when the protocol is absent. An
            // unguarded TryGetValue would set it to null, and the ToString call below would throw.
            String proxyServer = String.Empty;

            // Secureが有効の場合
            if (isSecure)
            {
                if (proxies.ContainsKey("https"))
                {
                    proxies.TryGetValue("https", out proxyServer);
                }
            }
            // Secureが無効場合
            else
            {
                if (proxies.ContainsKey("http"))
                {
                    proxies.TryGetValue("http", out proxyServer);
                }
            }
            // ポート番号をはずず（ : で始まる）
            int indexOfColon = proxyServer.ToString().IndexOf(":");
            // For "proxy:8080", indexOfColon is 5 and the result is "proxy". A string with no
            // colon, or with the colon at index 0, gives "", so a host without a port returns "".
            if (indexOfColon > 0)
            {
                proxyServer = proxyServer.ToString().Substring(0, indexOfColon);
            }
            else
            {
                proxyServer = String.Empty;
            }

            // プロキシ名アドレスを返却
            return proxyServer;
        }

        /// <summary>
        /// プロキシポート番号取得
        /// </summary>
        /// <param name="isSecure">Secure設定true有効、false無効</param>
        /// <returns>プロキシポート番号</returns>
        public string GetSystemProxyPortNum(bool isSecure)
        {
            // プロキシ情報取得
            Dictionary<String, String> proxies = LoadProxySettings();
            // Starts empty and is only replaced when the requested protocol is present, for the
            // same null reason as in GetSystemProxyServerName.
            String proxyServer = String.Empty;

            // Secureが有効の場合
            if (isSecure == true)
            {
                if (proxies.ContainsKey("https"))
                {
                    proxies.TryGetValue("https", out proxyServer);
                }
            }
            // Secureが無効場合
            else
            {
                if (proxies.ContainsKey("http"))
                {
                    proxies.TryGetValue("http", out proxyServer);
                }
            }
            // ホスト名を削ず
            proxyServer = proxyServer.ToString().Substring(proxyServer.ToString().IndexOf(":") + 1);

            // ポート番号を取り出す
            int indexOfColon = proxyServer.ToString().IndexOf(":") + 1;
            if (indexOfColon < proxyServer.ToString().Length)
            {
                proxyServer = proxyServer.ToString().Substring(indexOfColon);
            }
            else
            {
                proxyServer = String.Empty;
            }

            // プロキシポート番号を返却
            return proxyServer;
        }

        #endregion
    }
}
