/*
 * Queues usage events and sends them to the Amplitude HTTP API on a single background task, and
 * separately posts user-property updates to the identify endpoint. Callers enqueue through
 * SetEventType, which stamps each event with the current user id, a cached device id and a
 * Unix-seconds time. The task started in the constructor drains the queue one item at a time and
 * hands each item to Upload. SetUserId and every read of userId share lockObject. The proxy fields
 * set by SetProxySetting are read at send time by both Upload and CallIdentifyApi.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using V5LiteCommon.Util;

namespace V5LiteCommon.Amplitude
{
    public class AmplitudeManager : IDisposable
    {
        /// <summary>
        /// Sent as api_key in both the event batch and the identify form.
        /// </summary>
        private const string API_KEY = "YOUR_AMPLITUDE_API_KEY";
        private const string AMPLITUDE_HTTP_V2_API = "https://api.amplitude.com/2/httpapi";
        private const string AMPLITUDE_IDENTIFY_API = "https://api2.amplitude.com/identify";

        /// <summary>
        /// Guards only userId; the proxy fields and the cached serial number are accessed without
        /// it.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Unbounded queue filled by SetEventType on caller threads and drained by uploadTask, so
        /// adding an event never waits on the network.
        /// </summary>
        private BlockingCollection<PostData> postQueue;
        private Task uploadTask;

        private VM5LoggingBase logging;

        /// <summary>
        /// Null when no user id is set; SetUserId turns blank input into null, and
        /// SendEvsatorAccountData sends nothing while it is null or blank.
        /// </summary>
        private string userId;

        private bool useWebProxy;
        private string address;
        private ushort port;
        private ICredentials credentials;

        /// <summary>
        /// Cached device id; after one failed lookup it holds the fallback text, so the lookup is
        /// not tried again.
        /// </summary>
        private string serialNumber;

        public AmplitudeManager(VM5LoggingBase logging)
        {
            this.logging = logging;

            postQueue = new BlockingCollection<PostData>();
            // GetConsumingEnumerable blocks while the queue is empty, and with a single consumer,
            // events are uploaded in the order they were added.
            uploadTask = new Task(() =>
            {
                foreach (var target in postQueue.GetConsumingEnumerable())
                {
                    try
                    {
                        Upload(target);
                    }
                    catch (Exception ex)
                    {
                        // Keeps the consumer loop alive if anything escapes Upload; without this
                        // catch, one exception would end the task and later events would pile up
                        // unsent.
                        logging.Log(VM5LoggingBase.Level.WARNING, "AmplitudeManager postData failed.");
                        logging.Log(VM5LoggingBase.Level.WARNING, ex.ToString());
                    }
                }
            });
            uploadTask.Start();
        }

        #region IDisposable Support
        /// <summary>
        /// Passes false, so the finalizer path releases nothing.
        /// </summary>
        ~AmplitudeManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the task only if it has already completed; a running consumer keeps running and
        /// only the reference is dropped.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing && uploadTask != null)
            {
                if (uploadTask.IsCompleted)
                {
                    uploadTask.Dispose();
                }
                uploadTask = null;
            }
        }
        #endregion

        public void SetEventType(string eventType)
        {
            // Copies userId under the lock so the event carries the id current at enqueue time,
            // even if SetUserId runs before the upload.
            string userId = null;
            lock (lockObject)
            {
                userId = this.userId;
            }
            DateTimeOffset utcNow = DateTimeOffset.UtcNow;
            DateTimeOffset utcZero = new DateTimeOffset(1970, 1, 1, 0, 0, 0, 0, TimeSpan.Zero);
            // Whole seconds since the Unix epoch, truncated by integer division: an instant 90.7
            // seconds after the epoch gives 907,000,000 ticks, and dividing by 10,000,000 ticks
            // per second yields "90".
            String time = ((utcNow - utcZero).Ticks / TimeSpan.TicksPerSecond).ToString();
            String deviceId = GetDeviceSerialNumber();

            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SetEventType EventType : {0}", eventType);
            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SetEventType DeviceID : {0}", deviceId);
            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SetEventType UTCUnixTime : {0}", time);

            PostData post = new PostData(userId, deviceId, eventType, time);
            // Add returns at once; the send happens later on uploadTask.
            postQueue.Add(post);
        }

        public void SetUserId(string userId)
        {
            lock (lockObject)
            {
                // Whitespace-only ids such as "  " are stored as null, which Newtonsoft's default
                // settings write out as user_id: null.
                if (string.IsNullOrWhiteSpace(userId))
                {
                    this.userId = null;
                }
                else
                {
                    this.userId = userId;
                }
            }
        }

        public String GetUserId()
        {
            lock (lockObject)
            {
                return userId;
            }
        }

        private String GetDeviceSerialNumber()
        {
            // If SerialNumber comes back null or empty, the cache stays empty and the next call
            // queries the disk info again.
            if (String.IsNullOrEmpty(serialNumber))
            {
                try
                {
                    SystemDriveDiskInfo info = new SystemDriveDiskInfo();
                    serialNumber = info.SerialNumber;
                }
                catch (Exception ex)
                {
                    logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager.GetDeviceSerialNumber() failed.");
                    logging.Log(VM5LoggingBase.Level.DEBUG, ex.ToString());
                    // Fallback id so that events still carry a device_id when the lookup throws.
                    serialNumber = "FailedSerialNumber";
                }
            }

            return serialNumber;
        }

        /// <summary>
        /// No validation is done here; the values take effect on the next Upload or identify call,
        /// including for events already queued but not yet sent.
        /// </summary>
        public void SetProxySetting(bool useWebProxy, string address, ushort port, ICredentials credentials)
        {
            this.useWebProxy = useWebProxy;
            this.address = address;
            this.port = port;
            this.credentials = credentials;
        }

        private void Upload(PostData data)
        {
            using (WebClient client = new WebClient())
            {
                // Here useWebProxy alone decides and address and port are used as given, whereas
                // CallIdentifyApi also requires a non-empty address and a nonzero port.
                if (useWebProxy)
                {
                    var proxy = new WebProxy($"http://{address}:{port}");
                    proxy.Credentials = credentials;
                    client.Proxy = proxy;
                }
                else
                {
                    // A null Proxy makes WebClient connect directly, bypassing the system default
                    // proxy as well.
                    client.Proxy = null;
                }

                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded;charset=UTF-8";
                client.Encoding = System.Text.Encoding.UTF8;

                // Produces {"api_key": ..., "events": [ ... ]} with a single event, since PostData
                // holds exactly one.
                var json = JsonConvert.SerializeObject(data);

                try
                {
                    string result = client.UploadString(new Uri(AMPLITUDE_HTTP_V2_API), json);
                    logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager postData Key Response : {0}", result);
                }
                catch (Exception ex)
                {
                    // Send failures are logged and the item is dropped, not requeued.
                    logging.Log(VM5LoggingBase.Level.WARNING, "AmplitudeManager postData failed.");
                    logging.Log(VM5LoggingBase.Level.WARNING, ex.ToString());
                }
            }
        }

        private async Task<bool> CallIdentifyApi(Object identificationData)
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                if (useWebProxy && !string.IsNullOrEmpty(address) && port > 0)
                {
                    handler.UseProxy = true;
                    var proxy = new WebProxy($"http://{address}:{port}");
                    proxy.Credentials = credentials;
                    handler.Proxy = proxy;
                }
                else
                {
                    handler.UseProxy = false;
                }

                using (HttpClient client = new HttpClient(handler))
                {
                    // Identify takes form fields rather than a JSON body: api_key plus the
                    // identification object serialized to JSON text.
                    var content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("api_key", API_KEY),
                        new KeyValuePair<string, string>("identification", JsonConvert.SerializeObject(identificationData))
                    });

                    var response = await client.PostAsync(AMPLITUDE_IDENTIFY_API, content);
                    // Only 200 counts as success; any other status, including other 2xx codes, is
                    // logged and yields false.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        logging.Log(VM5LoggingBase.Level.ERROR, "Amplitude Identify API caused an error : Http Status Code = {0}", response.StatusCode);
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Network and proxy errors turn into false instead of reaching the caller.
                logging.Log(VM5LoggingBase.Level.ERROR, "AmplitudeManager Failed to call Identify API : {0}", ex.ToString());
                return false;
            }
        }

        public void SendEvsatorAccountData(string evsatorUserId)
        {
            string targetUserId = null;
            lock (lockObject)
            {
                targetUserId = userId;
            }

            // Without a user id there is nothing to attach the property to, so nothing is sent.
            if (String.IsNullOrWhiteSpace(targetUserId))
            {
                return;
            }

            String deviceId = GetDeviceSerialNumber();
            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SendEvsatorAccountData targetUserId : {0}", targetUserId);
            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SendEvsatorAccountData deviceId : {0}", deviceId);
            logging.Log(VM5LoggingBase.Level.DEBUG, "AmplitudeManager SendEvsatorAccountData evsatorUserId : {0}", evsatorUserId);

            var identificationData = new EvsatorAccountIdentifyApiData(targetUserId, deviceId, evsatorUserId);
            // The task is not awaited, so this method returns before the request completes and the
            // boolean result is not read; outcomes show up only in the log.
            CallIdentifyApi(identificationData);
        }

        /// <summary>
        /// One upload batch: the constructor adds the single event built from its arguments, and
        /// the key comes from API_KEY.
        /// </summary>
        public class PostData
        {
            [JsonProperty("api_key")]
            public String ApiKey { get; private set; } = API_KEY;

            [JsonProperty("events")]
            public List<Events> Events { get; private set; } = new List<Events>();

            public PostData(String userId, String deviceId, String eventType, String time)
            {
                Events.Add(new Events(userId, deviceId, eventType, time));
            }
        }

        public class Events
        {
            [JsonProperty("user_id")]
            public String UserID { get; private set; }

            [JsonProperty("device_id")]
            public String DeviceID { get; private set; }

            [JsonProperty("event_type")]
            public String EventType { get; private set; }

            [JsonProperty("time")]
            public String Time { get; private set; }

            [JsonProperty("app_version")]
            public String AppVersion { get; private set; }

            [JsonProperty("os_name")]
            public String OSName { get; private set; }

            [JsonProperty("os_version")]
            public String OSVersion { get; private set; }

            /// <summary>
            /// Time stays the seconds string built by SetEventType; the OS name is fixed text and
            /// the OS version comes from the running environment.
            /// </summary>
            public Events(String userId, String deviceId, String eventType, String time)
            {
                UserID = userId;
                DeviceID = deviceId;
                EventType = eventType;
                Time = time;
                AppVersion = AppInfo.GetVersionString();
                OSName = "Windows";
                OSVersion = Environment.OSVersion.Version.ToString();
            }
        }

        // identify API でユーザプロパティを更新するときのデータ
        public class EvsatorAccountIdentifyApiData
        {
            [JsonProperty("user_id")]
            public String UserId { get; private set; }

            [JsonProperty("device_id")]
            public String DeviceId { get; private set; }

            [JsonProperty("user_properties")]
            public UserPropertiesData UserProperties { get; private set; }

            /// <summary>
            /// Nests the id so that the serialized shape is {"user_id", "device_id",
            /// "user_properties": {"$set": {"evsator_user_id": ...}}}.
            /// </summary>
            public EvsatorAccountIdentifyApiData(String userId, String deviceId, String evsatorUserId)
            {
                UserId = userId;
                DeviceId = deviceId;
                UserProperties = new UserPropertiesData(evsatorUserId);
            }

            public class UserPropertiesData
            {
                [JsonProperty("$set")]
                public SetData Set { get; private set; }

                public UserPropertiesData(String evsatorUserId)
                {
                    Set = new SetData(evsatorUserId);
                }

                public class SetData
                {
                    [JsonProperty("evsator_user_id")]
                    public String EvsatorUserId { get; private set; }

                    public SetData(String evsatorUserId)
                    {
                        EvsatorUserId = evsatorUserId;
                    }
                }
            }
        }
    }
}
