// Stand-in for Mindscape.Raygun4Net.RaygunClient (Raygun4Net library): only the members V5LiteCommon calls.
// Send posts the exception as a JSON entry to the Raygun endpoint with the API key, as the library does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        private const string Endpoint = "https://api.raygun.io/entries";

        private readonly string apiKey;

        public string User { get; set; }
        public string ApplicationVersion { get; set; }

        public RaygunClient(string apiKey)
        {
            this.apiKey = apiKey;
        }

        public void Send(Exception exception, IList<string> tags)
        {
            var entry = new
            {
                occurredOn = DateTime.UtcNow,
                details = new
                {
                    machineName = Environment.MachineName,
                    version = ApplicationVersion,
                    error = new { className = exception.GetType().FullName, message = exception.Message, stackTrace = exception.StackTrace },
                    tags = tags,
                    user = new { identifier = User },
                },
            };
            using (var client = new HttpClient())
            using (var content = new StringContent(JsonConvert.SerializeObject(entry), Encoding.UTF8, "application/json"))
            {
                content.Headers.Add("X-ApiKey", apiKey);
                client.PostAsync(Endpoint, content).Result.EnsureSuccessStatusCode();
            }
        }
    }
}
