/*
 * Turns an asynchronous error reported by the library into a MessageInfo with an empty title and a
 * body text. Each call first runs ErrorMessage.Prepare, which fills the shared static CodeInfo and
 * StatusCode strings, and only then reads them, so the order of steps inside GetMessageInfo
 * matters. A reason found in AsyncErrorMessageTable gets its category formatter applied to
 * CodeInfo. Any other reason falls back to a generic alert text built from the numeric reason and
 * the status code.
 */
using System.Collections.Generic;
using V5LiteCommon.Properties;
using vrms5cli;

namespace V5Lite.Messages
{
    internal class AsyncErrorMessage : ErrorMessage
    {
        /// <summary>
        /// The formatters are static and built once, when the class is first used. Each pairs the
        /// same "{0} {1}" pattern with one resource string.
        /// </summary>
        private static readonly MessageFormatter DEV_SELECT_INTERNAL = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_DEV_SELECT_INTERNAL);

        private static readonly MessageFormatter CANT_MUTE_CAMERA = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_CANT_MUTE_CAMERA);

        private static readonly MessageFormatter CANT_MUTE_MIC = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_CANT_MUTE_MIC);

        private static readonly MessageFormatter CANT_MUTE_SPEAKER = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_CANT_MUTE_SPEAKER);

        private static readonly MessageFormatter CHANGE_VIDEO_INTERNAL = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_CHANGE_VIDEO_INTERNAL);

        private static readonly MessageFormatter CANT_SHARE = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_CANT_SHARE);

        private static readonly MessageFormatter NOT_ALLOWED = new MessageFormatter("{0} {1}",
                                                        Resources.ERROR_NOT_ALLOWED);

        /// <summary>
        /// Maps each handled reason to its category formatter. Reasons that differ only in a suffix
        /// share one formatter, such as the ON and OFF variants or the eight LARGE and two SMALL
        /// video variants. For them, the only visible difference in the message is the numeric
        /// error code carried in CodeInfo. A reason missing here is not an error; it takes the
        /// fallback path in GetMessageInfo.
        /// </summary>
        private static readonly Dictionary<V5ErrorReason_tag, MessageFormatter> AsyncErrorMessageTable =
            new Dictionary<V5ErrorReason_tag, MessageFormatter>()
            {
                {V5ErrorReason_tag.V5CONFERENCE_DEV_SELECT_INTERNAL_SPK, DEV_SELECT_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_DEV_SELECT_INTERNAL_CAM, DEV_SELECT_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_DEV_SELECT_INTERNAL_MIC, DEV_SELECT_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_CAM_INTERNAL_ON , CANT_MUTE_CAMERA},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_CAM_INTERNAL_OFF, CANT_MUTE_CAMERA},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_MIC_INTERNAL_ON , CANT_MUTE_MIC},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_MIC_INTERNAL_OFF, CANT_MUTE_MIC},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_SPK_INTERNAL_ON , CANT_MUTE_SPEAKER},
                {V5ErrorReason_tag.V5CONFERENCE_CANT_MUTE_SPK_INTERNAL_OFF, CANT_MUTE_SPEAKER},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_A_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_B_LARGE   ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_C_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_D_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_E_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_F_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_G_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_H_LARGE ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_A_SMALL ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_CHANGE_VIDEO_INTERNAL_B_SMALL ,CHANGE_VIDEO_INTERNAL},
                {V5ErrorReason_tag.V5CONFERENCE_SHARE_INTERNAL, CANT_SHARE},
                {V5ErrorReason_tag.V5CONFERENCE_SHARE_SUSPENDED,CANT_SHARE},
                {V5ErrorReason_tag.V5CONFERENCE_SHARE_FB_TIMEOUT,CANT_SHARE},
                {V5ErrorReason_tag.V5ERROR_BM_CAM_MODE_FULL_SCREEN_REJECTED, NOT_ALLOWED},
                {V5ErrorReason_tag.V5ERROR_BM_CAM_MODE_AUTO_GAIN_REJECTED, NOT_ALLOWED},
                {V5ErrorReason_tag.V5ERROR_BM_CAM_MODE_AUTO_WB_REJECTED, NOT_ALLOWED},
                {V5ErrorReason_tag.V5ERROR_BM_CAM_MODE_AUTO_EXPOSURE_REJECTED, NOT_ALLOWED},
            };

        public static MessageInfo GetMessageInfo(V5ErrorInfoCli errorInfo)
        {
            V5ErrorReason_tag reason = errorInfo.reason;
            // Must run before CodeInfo or StatusCode is read below. Both are static and hold the
            // previous call's text until Prepare overwrites them.
            ErrorMessage.Prepare(errorInfo);

            if (AsyncErrorMessageTable.ContainsKey(reason))
            {
                MessageFormatter formatter = AsyncErrorMessageTable[reason];
                // Asynchronous errors get an empty title. The formatter receives CodeInfo, which
                // is the error-code label followed by a space and the status-code text.
                return new MessageInfo(string.Empty, formatter.FormatedMessage(new object[] { ErrorMessage.CodeInfo }));
            }

            // Fallback for reasons absent from the table: the alert resource is formatted with the
            // reason's integer value, then StatusCode is appended after a space. With an empty
            // status, the text therefore ends in a single trailing space.
            string message = string.Format(Resources.LABEL_ILLEGAL_EXIT_ALERT_MESSAGE, (int)errorInfo.reason);
            return new MessageInfo(string.Empty, string.Format("{0} {1}", message, ErrorMessage.StatusCode));
        }
    }
}
