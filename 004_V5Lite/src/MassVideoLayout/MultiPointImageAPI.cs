/*
 * Wraps two HTTP endpoints under one root URI. SetImage posts raw image bytes, and GetImage
 * downloads a picture as a frozen BitmapImage. Both address the picture by conference id,
 * participant id and token through ParameterString, and both share one HttpClient built in the
 * constructor. A failed request becomes a result whose result is "ERROR" and whose detail holds
 * the exception message, so callers test IsOK instead of catching.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Network;

namespace V5Lite.MassVideoLayout
{
    internal class MultiPointImageAPI : WebAPIBase
    {
        private HttpClient Client { get; set; }

        private Uri SetImageBaseURI { get; set; }

        private Uri GetImageBaseURI { get; set; }

        private const string SET_IMAGE_API_PATH = "api/SetImage/";

        private const string GET_IMAGE_API_PATH = "api/GetImage/";

        public MultiPointImageAPI(string rootURI, NetworkPreference networkPreference) : base(rootURI, networkPreference, Logging.Instance)
        {
            // HTTPクライアント
            Client = BuildHttpClient(rootURI, networkPreference);
            // A request that runs past 10 seconds is cancelled by HttpClient, and SetImage and
            // GetImage each catch that exception and return it as an ERROR result.
            Client.Timeout = TimeSpan.FromSeconds(10.0);
            Client.DefaultRequestHeaders.Add("Connection", "keep-alive");  // 持続的接続を有効
            Client.DefaultRequestHeaders.Add("Keep-Alive", "10");  // 持続的接続の維持時間10sec

            // マルチポジション画像用API
            SetImageBaseURI = new Uri(RootURI, SET_IMAGE_API_PATH);
            // Relative resolution keeps the root's path only up to its last slash. A root ending
            // in /app/ gives .../app/api/GetImage/, while one ending in /app gives
            // .../api/GetImage/, and the same rule applies to the SetImage line above.
            GetImageBaseURI = new Uri(RootURI, GET_IMAGE_API_PATH);
        }

        public async Task<SetImageResult> SetImage(string conferenceId, string participantId, string token, byte[] imageData)
        {
            // URI
            string parameter = ParameterString(conferenceId, participantId, token);
            // The base ends in a slash, so the parameter is appended: ids c1 and p1 with token t1
            // give .../api/SetImage/c1/p1/t1/. ParameterString throws for a blank value before the
            // try block, so that case faults the returned task instead of producing an ERROR
            // result.
            Uri setImageURI = new Uri(SetImageBaseURI, parameter);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "MultiPointImage#SetImage POST to {0}", SetImageBaseURI);

            // Body
            ByteArrayContent postContent = new ByteArrayContent(imageData);
            postContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

            SetImageResult setImageResult = null;
            try
            {
                System.Net.Http.HttpResponseMessage response = await Client.PostAsync(setImageURI, postContent);

                // The reply body is parsed as JSON whatever the HTTP status, so a body that is not
                // JSON ends in the catch below.
                setImageResult = JsonConvert.DeserializeObject<SetImageResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "MultiPointImage#SetImage POST Faild {0}", ex.Message);

                // Any exception, including the timeout, becomes a new result with status "error"
                // and the message as description, so IsOK reads false.
                setImageResult = new SetImageResult();
                setImageResult.result = "ERROR";
                setImageResult.detail = new Result.Detail("error", ex.Message);
            }

            return setImageResult;
        }

        public async Task<GetImageReult> GetImage(string conferenceId,
                                                  string participantId,
                                                  string token,
                                                  CancellationToken cancellationToken)
        {
            string parameter = ParameterString(conferenceId, participantId, token);
            Uri getImageURI = new Uri(GetImageBaseURI, parameter);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "MultiPointImage#GetImage GET {0}", GetImageBaseURI);

            GetImageReult result = null;
            try
            {
                // A cancelled token or the client timeout throws here, and the catch below turns
                // it into an ERROR result rather than a cancelled task.
                HttpResponseMessage response = await Client.GetAsync(getImageURI, cancellationToken);

                // 画像が正常な取得
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Only status 200 is read as an image; every other status, other 2xx codes
                    // included, goes to the JSON branch.
                    result = new GetImageReult();
                    result.result = "OK";
                    result.detail = new Result.Detail(string.Empty, string.Empty);
                    Stream stream = await response.Content.ReadAsStreamAsync();
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    image.EndInit();
                    // Freezing makes the bitmap read-only, which lets WPF use it on threads other
                    // than the one that created it.
                    image.Freeze();

                    result.image = image;
                }
                // エラー発生時
                else
                {
                    string content = await response.Content.ReadAsStringAsync();
                    // The error body is parsed into the Result shape, and image is set to null so
                    // a non-200 reply always carries no picture.
                    result = JsonConvert.DeserializeObject<GetImageReult>(content);

                    result.image = null;
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Warn, "MultiPointImage#GetImage Faild {0}", ex.Message);

                result = new GetImageReult();
                result.result = "ERROR";
                result.detail = new Result.Detail("error", ex.Message);
            }

            return result;
        }

        private string ParameterString(string conferenceId, string participantId, string token)
        {
            // Each of the three values must contain a non-whitespace character, and the first
            // blank one found is the one reported.
            if (string.IsNullOrWhiteSpace(conferenceId))
            {
                throw new ArgumentException("conferenceId is null or whitespace or empty.");
            }

            if (string.IsNullOrWhiteSpace(participantId))
            {
                throw new ArgumentException("participantId is null or whitespace or empty.");
            }

            if (string.IsNullOrWhiteSpace(token))
            {
                throw new ArgumentException("token is null or whitespace or empty.");
            }

            return $"{conferenceId}/{participantId}/{token}/";
        }

        public class Result
        {
            public const string RESULT_OK = "OK";
            public const string RESULT_ERROR = "ERROR";

            public string result { get; set; }

            public bool IsOK
            {
                // Exact, case-sensitive comparison: only "OK" counts, so "ok", "ERROR" or a null
                // result all give false.
                get { return result == RESULT_OK; }
            }

            public Detail detail { get; set; }

            public override string ToString()
            {
                // base.ToString() yields the runtime type name, for example
                // V5Lite.MassVideoLayout.MultiPointImageAPI+SetImageResult, followed by the detail
                // text.
                return string.Format("{0} detail : {1}", base.ToString(), detail.ToString());
            }

            public class Detail
            {
                /// <summary>
                /// This is the only constructor, so Newtonsoft fills status and description through
                /// these parameters, matched by name, when it parses a reply.
                /// </summary>
                public Detail(string status, string description)
                {
                    this.status = status;
                    this.description = description;
                }

                public string status { get; set; }

                public string description { get; set; }

                public override string ToString()
                {
                    return string.Format("{0} status : {1}, description : {2}", base.ToString(), status, description);
                }
            }
        };

        public class SetImageResult : Result
        {
            public override string ToString()
            {
                return base.ToString();
            }
        }

        public class GetImageReult : Result
        {
            public BitmapImage image { get; set; }

            public override string ToString()
            {
                return base.ToString();
            }
        }
    }
}
