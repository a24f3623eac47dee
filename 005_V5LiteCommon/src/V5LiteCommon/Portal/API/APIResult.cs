/*
 * Result envelope of a portal API call: status 1 means success and 0 means failure. Any other
 * value leaves IsSuccess and IsFailure both false. error_msg and error_info carry the details.
 */
namespace V5LiteCommon.Portal.API
{
    public class APIResult
    {
        #region public const

        public const int Success = 1;
        public const int Failure = 0;

        #endregion

        #region プロパティ

        public int status { get; set; }
        public string error_msg { get; set; }
        public ErrorInfo error_info { get; set; }

        public bool IsSuccess
        {
            get { return status == Success; }
        }
        public bool IsFailure
        {
            get { return status == Failure; }
        }


        #endregion

        #region ネストクラス

        public class ErrorInfo
        {
            public string error_cd { get; set; }
        }


        #endregion

    }
}
