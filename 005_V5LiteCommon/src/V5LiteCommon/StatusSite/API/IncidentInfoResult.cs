/*
 * Newtonsoft.Json fills this struct from an incident's JSON. As a value type it is copied on
 * assignment, but a copy still shares the same Title and Description dictionaries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace V5LiteCommon.StatusSite.API
{
	public struct IncidentInfoResult
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("revision")]
		public int Revision { get; set; }
		[JsonProperty("state")]
		public int State { get; set; }
		[JsonProperty("level")]
		public string Level{ get; set; }
		[JsonProperty("createdAt")]
		public long CreatedAt { get; set; }
		[JsonProperty("updatedAt")]
		public long UpdatedAt { get; set; }
		/// <summary>
		/// Title and Description are string-to-string dictionaries. Each is left null when its key
		/// is missing from the JSON.
		/// </summary>
		[JsonProperty("title")]
		public Dictionary<string, string> Title { get; set; }
		[JsonProperty("description")]
		public Dictionary<string, string> Description { get; set; }
	}
}
