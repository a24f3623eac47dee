/*
 * Newtonsoft.Json fills this class from the headline JSON. Each property is bound to the key in
 * its attribute, so renaming a property is harmless, but changing an attribute string breaks the
 * mapping.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace V5LiteCommon.StatusSite.API
{
    public class HeadlineResult
    {
        [JsonProperty("state")]
        public int State { get; set; }
        [JsonProperty("updatedAt")]
        public long UpdatedAt { get; set; }
        [JsonProperty("primaryURL")]
        public string PrimaryURL { get; set; }
        [JsonProperty("secondaryURL")]
        public string SecondaryURL { get; set; }
        [JsonProperty("incidents")]
        public string[] Incidents { get; set; }
        [JsonProperty("infoURL")]
        public string InfoURL { get; set; }
        /// <summary>
        /// This is a dictionary of string keys to string values. It stays null when the JSON has no
        /// headline key.
        /// </summary>
        [JsonProperty("headline")]
        public Dictionary<string, string> Headline { get; set; }
    }
}
