/*
 * Turns a transcription operation type into list-row layout: the Translation and Message types
 * count as translating, and a translating row gives the name a span of 1 row instead of 2.
 */
using Vrms5;

namespace V5Lite.Translation
{
    public class ParticipantTranslationHelper
    {
        public static int GetNameRowSpan(bool isTranslating)
        {
            return isTranslating ? 1 : 2;
        }

        public static bool IsTranslating(vrms5cli.VM5TransOperationType_tag type)
        {
            bool ret = false;
            if (type == vrms5cli.VM5TransOperationType_tag.VM5TransOperationType_tag_Translation
                || type == vrms5cli.VM5TransOperationType_tag.VM5TransOperationType_tag_Message)
            {
                ret = true;
            }

            return ret;
        }
    }
}
