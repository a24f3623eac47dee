/*
 * Defines the payload exchanged over DuplexChannel: a message type plus a string-keyed dictionary
 * of parameters, both serialized through a data contract. Instances come only from the static
 * factory methods, each of which fixes the type and fills the dictionary with keys from
 * MessageParameterKeys, so the sender and receiver agree on key names. Receivers switch on Type
 * and read values with GetParameter, which returns null for a missing key. Some factories are
 * shorthand overloads that call a fuller overload with fixed values for the password hashing
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace V5LiteConnection.Messages
{
    /// <summary>
    /// Only the two fields marked DataMember are serialized; the read-only properties expose them
    /// after deserialization.
    /// </summary>
    [DataContract]
    public class MessageBody
    {
        // =====================================================================
        // FIELD
        // =====================================================================
        [DataMember]
        MessageTypes type ;
        /// <summary>
        /// Values are mostly strings; the password hash count is stored as a boxed uint.
        /// </summary>
        [DataMember]
        Dictionary<string, object> parameters;

        // =====================================================================
        // PROPERTY
        // =====================================================================
        public MessageTypes Type { get { return type; } }
        /// <summary>
        /// Returns the live dictionary, so changes a caller makes to it change this message.
        /// </summary>
        public Dictionary<string, object> Parameters { get { return parameters; } }

        // =====================================================================
        // CONSTRUCTOR
        // =====================================================================
        private MessageBody(MessageTypes action, Dictionary<string, object> parameters = null)
        {
            type = action;
            // A null argument becomes an empty dictionary, so bodies built by parameterless
            // factories still have a non-null Parameters.
            if (parameters != null)
            {
                this.parameters = parameters;
            }
            else
            {
                this.parameters = new Dictionary<string, object>();
            }
        }

        // =====================================================================
        // METHOD
        // =====================================================================
        /// <summary>
        /// 単一項目のパラメータを取得します．
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <returns>パラメータ値（無い時はnull）</returns>
        public object GetParameter(string parameterName)
        {
            // A null name throws ArgumentException instead of reaching the dictionary lookup.
            if (parameterName == null)
            {
                throw new ArgumentException("parameterName is null.");
            }

            // A key that is absent and a key stored with a null value both yield null, e.g.
            // eventDataUserId passed as null to ConferenceConnectionInfoResponce reads back the
            // same as on a body that has no such key.
            if (Parameters.ContainsKey(parameterName))
            {
                return Parameters[parameterName];
            }

            return null;
        }

        /// <summary>
        /// 会議室情報要求（親アプリから横アプリへ）
        /// </summary>
        public static MessageBody ConferenceConnectionInfoRequest()
        {
            // Carries no parameters; only the type matters.
            return new MessageBody(MessageTypes.ConferenceConnectionInfoRequest);
        }

        /// <summary>
        /// 会議室情報通知（横アプリから親アプリへ）
        /// </summary>
        /// <param name="token">トークン</param>
        /// <param name="portalURI">Portal Server の URI</param>
        /// <param name="entryMethod">接続方法（"https"|"http"|"conf"）</param>
        /// <param name="defaultDisplayName">デフォルト表示名</param>
        /// <param name="password">パスワード（raw）</param>
        /// <param name="eventDataUserId">イベントデータのユーザーID（標準の場合はnull）</param>
        public static MessageBody ConferenceConnectionInfoResponce(string token, string portalURI, string entryMethod, string defaultDisplayName, string password, string eventDataUserId)
        {
            // Fills the hashing fields for an unhashed password: hash type "raw", count 0 and an
            // empty salt string.
            return ConferenceConnectionInfoResponce(token, portalURI, entryMethod, defaultDisplayName, password, "raw", 0, string.Empty, eventDataUserId);
        }

        /// <summary>
        /// 会議室情報通知（横アプリから親アプリへ）※暗号方式併用時
        /// </summary>
        /// <param name="token">トークン</param>
        /// <param name="portalURI">Portal Server の URI</param>
        /// <param name="entryMethod">接続方法（"https"|"http"|"conf"）</param>
        /// <param name="defaultDisplayName">デフォルト表示名</param>
        /// <param name="password">パスワード</param>
        /// <param name="passwordHashType">パスワードハッシュタイプ（"raw"|"md5"|"sha256"）</param>
        /// <param name="passwordHashCount">パスワードハッシュ回数（rawの場合は0）</param>
        /// <param name="passwordSalt">passwordSalt （rawの場合はnull）</param>
        /// <param name="eventDataUserId">イベントデータのユーザーID（標準の場合はnull）</param>
        public static MessageBody ConferenceConnectionInfoResponce(string token, string portalURI, string entryMethod, string defaultDisplayName, string password, string passwordHashType, uint passwordHashCount, string passwordSalt, string eventDataUserId)
        {
            // Nine keys, always all present even when a value is null. Collection initializers
            // call Add, which throws on a duplicate key, so the keys here must stay distinct.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { MessageParameterKeys.TOKEN, token },
                    { MessageParameterKeys.PORTAL_URI, portalURI },
                    { MessageParameterKeys.ENTRY_METHOD, entryMethod },
                    { MessageParameterKeys.DEFAULT_DISPLAY_NAME, defaultDisplayName },
                    { MessageParameterKeys.PASSWORD, password },
                    { MessageParameterKeys.PASSWORD_HASH_TYPE, passwordHashType },
                    { MessageParameterKeys.PASSWORD_HASH_COUNT, passwordHashCount },
                    { MessageParameterKeys.PASSWORD_SALT, passwordSalt },
                    { MessageParameterKeys.EVENT_DATA_USER_ID, eventDataUserId },
                };

            return new MessageBody(MessageTypes.ConferenceConnectionInfoResponce, parameters);
        }

        /// <summary>
        /// 共有専用アプリ
        /// 会議室情報通知（横アプリから親アプリへ）
        /// </summary>
        /// <param name="eventDataUserId">イベントデータのユーザーID（標準の場合はnull）</param>
        public static MessageBody SharingOnlyConferenceConnectionInfoResponce(string eventDataUserId)
        {
            // Token, portal URI, entry method and password are all empty strings with hash type
            // "raw" and count 0, so only eventDataUserId carries data.
            return SharingOnlyConferenceConnectionInfoResponce(string.Empty, string.Empty, string.Empty, string.Empty, "raw", 0, string.Empty, eventDataUserId);
        }

        /// <summary>
        /// 共有専用アプリ
        /// 会議室情報通知（横アプリから親アプリへ）暗号方式併用時
        /// </summary>
        /// <param name="token">トークン</param>
        /// <param name="portalURI">Portal Server の URI</param>
        /// <param name="entryMethod">接続方法（"https"|"http"|"conf"）</param>
        /// <param name="password">パスワード</param>
        /// <param name="passwordHashType">パスワードハッシュタイプ（"raw"|"md5"|"sha256"）</param>
        /// <param name="passwordHashCount">パスワードハッシュ回数（rawの場合は0）</param>
        /// <param name="passwordSalt">passwordSalt （rawの場合はnull）</param>
        /// <param name="eventDataUserId">イベントデータのユーザーID（標準の場合はnull）</param>
        public static MessageBody SharingOnlyConferenceConnectionInfoResponce(string token, string portalURI, string entryMethod, string password, string passwordHashType, uint passwordHashCount, string passwordSalt, string eventDataUserId)
        {
            // Same keys as the full response minus the default display name; receivers tell the
            // two apart by the SharingConferenceConnectionInfoResponce type.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { MessageParameterKeys.TOKEN, token },
                { MessageParameterKeys.PORTAL_URI, portalURI },
                { MessageParameterKeys.ENTRY_METHOD, entryMethod },
                { MessageParameterKeys.PASSWORD, password },
                { MessageParameterKeys.PASSWORD_HASH_TYPE, passwordHashType },
                { MessageParameterKeys.PASSWORD_HASH_COUNT, passwordHashCount },
                { MessageParameterKeys.PASSWORD_SALT, passwordSalt },
                { MessageParameterKeys.EVENT_DATA_USER_ID, eventDataUserId },
            };

            return new MessageBody(MessageTypes.SharingConferenceConnectionInfoResponce, parameters);
        }

        /// <summary>
        /// 業務アプリケーション終了要求
        /// アプリケーションの終了
        /// </summary>
        public static MessageBody ExitOrder()
        {
            // This and the following parameterless factories create bodies whose meaning lies
            // entirely in their type.
            return new MessageBody(MessageTypes.ExitOrder);
        }

        /// <summary>
        /// 帯域設定の適用指示
        /// </summary>
        public static MessageBody ApplyBandWidthSettingsOrder()
        {
            return new MessageBody(MessageTypes.ApplyBandWidthSettingsOrder);
        }

        /// <summary>
        /// 接続中の状態確認の表示指示
        /// </summary>
        public static MessageBody ShowConnectionStatusOrder()
        {
            return new MessageBody(MessageTypes.ShowConnectionStatusOrder);
        }

        /// <summary>
        /// V5の表示帯域が指定された
        /// </summary>
        public static MessageBody SpecifiedBandWidthInfo()
        {
            return new MessageBody(MessageTypes.SpecifiedBandWidthInfo);
        }

        /// <summary>
        /// 表示帯域設定でビデオ最大表示数が変更できなかったことを示す
        /// </summary>
        public static MessageBody CannotChangeMaxNumberOfVideo()
        {
            return new MessageBody(MessageTypes.CannotChangeMaxNumberOfVideo);
        }

        /// <summary>
        /// ID、パスワード入力の会議室への接続開始要求を行います．
        /// </summary>
        /// <param name="token">接続の為のトークン</param>
        /// <param name="portalURI">Portal ServerのURI（MaCでの使用不可）</param>
        /// <param name="entryMethod">接続の為のEntry Method</param>
        /// <param name="defaultDisplayName">デフォルト表示名（MaCでの使用不可）</param>
        /// <param name="password">接続の為のパスワード（仕様上は、生パスワードである必要がある。MaCでの使用不可）</param>
        public static MessageBody StartConferenceRequest(string token, string portalURI, string entryMethod = "", string defaultDisplayName = "", string password = "")
        {
            // The optional arguments default to empty strings, so all five keys are always
            // present.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { MessageParameterKeys.TOKEN, token },
                { MessageParameterKeys.PORTAL_URI, portalURI },
                { MessageParameterKeys.ENTRY_METHOD, entryMethod },
                { MessageParameterKeys.DEFAULT_DISPLAY_NAME, defaultDisplayName },
                { MessageParameterKeys.PASSWORD, password },
            };

            return new MessageBody(MessageTypes.StartConferenceRequest, parameters);
        }
        
        /// <summary>
        /// 接続情報の確認ののため会議室への接続開始要求を行います．
        /// （内部的には、会議室への接続開始要求と同じ扱い）
        /// </summary>
        /// <param name="token">接続の為のトークン</param>
        /// <param name="conferenceURI">ConferenceServerのURI（Entry Methodにconfが指定された場合に必要な情報）</param>
        public static MessageBody StartCheckRequest(string token, string conferenceURI)
        {
            // Only two keys are set; the conference URI goes under CONFERENCE_URI, not PORTAL_URI.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { MessageParameterKeys.TOKEN, token },
                { MessageParameterKeys.CONFERENCE_URI, conferenceURI }
            };

            return new MessageBody(MessageTypes.StartCheckRequest, parameters);
        }

        /// <summary>
        /// 指定したアプリケーションに対して、終了要求を行います．
        /// </summary>
        /// <param name="appName">終了させるアプリケーション名</param>
        public static MessageBody TerminateAppRequest(string appName)
        {
            // The application name is the only parameter.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { MessageParameterKeys.APP_NAME, appName },
            };

            return new MessageBody(MessageTypes.TerminateAppRequest, parameters);
        }

        /// <summary>
        /// 会議室への再接続要求を行います．
        /// </summary>
        /// <param name="appMode">業務アプリのモード("new"|"register"|"change"|"refer"|"cancel")</param>
        /// <param name="serverUrl">Portal ServerのURI</param>
        /// <param name="token">接続の為のトークン</param>
        /// <param name="passwd">接続の為のパスワード</param>
        /// <param name="passwdHashType">パスワードハッシュタイプ（"raw"|"md5"|"sha256"）</param>
        /// <param name="passwdSalt">passwordSalt （rawの場合はnull）</param>
        /// <param name="passwdHashCount">パスワードハッシュ回数（rawの場合は0）</param>
        public static MessageBody RejoinConferenceRequest(string appMode, string serverUrl, string token, string passwd, string passwdHashType, string passwdSalt, uint passwdHashCount)
        {
            // serverUrl is stored under the PORTAL_URI key. The argument order puts salt before
            // count, but receivers read by key, so the order does not matter on the wire.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { MessageParameterKeys.APP_MODE, appMode },
                { MessageParameterKeys.PORTAL_URI, serverUrl },
                { MessageParameterKeys.TOKEN, token },
                { MessageParameterKeys.PASSWORD, passwd },
                { MessageParameterKeys.PASSWORD_HASH_TYPE, passwdHashType },
                { MessageParameterKeys.PASSWORD_HASH_COUNT, passwdHashCount },
                { MessageParameterKeys.PASSWORD_SALT, passwdSalt },
            };

            return new MessageBody(MessageTypes.RejoinConferenceRequest, parameters);
        }

        /// <summary>
        /// The response carries no parameters.
        /// </summary>
        public static MessageBody RejoinConferenceResponse()
        {
            return new MessageBody(MessageTypes.RejoinConferenceResponse);
        }

        /// <summary>
        /// Has no parameters; it only signals the event.
        /// </summary>
        public static MessageBody NoticeFirstWindowStarted()
        {
            return new MessageBody(MessageTypes.NoticeFirstWindowStarted);
        }
    }
}
