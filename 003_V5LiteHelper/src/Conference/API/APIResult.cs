/*
 * Base shape of JSON API results; the two flags compare the deserialized status with Success and
 * Failure.
 */
using Newtonsoft.Json;

namespace V5LiteHelper.Conference.API
{
	/// <summary>
	/// API Call結果 基底クラス
	/// </summary>
	public class APIResult
	{
		public const int Success = 1;
		public const int Failure = 0;

		[JsonProperty]
		public int status { get; set; }
		[JsonProperty]
		public string error_msg { get; set; }
		[JsonProperty]
		public ErrorInfo error_info { get; set; }

		public class ErrorInfo
		{
			[JsonProperty]
			public string error_cd { get; set; }
		}

		/// <summary>
		/// A status other than 1 or 0 makes IsSuccess and IsFailure both false.
		/// </summary>
		public bool IsSuccess
		{
			get 
			{
				return status == Success;
			}
		}

		public bool IsFailure
		{
			get 
			{
				return status == Failure;
			}
		}
	}
}
