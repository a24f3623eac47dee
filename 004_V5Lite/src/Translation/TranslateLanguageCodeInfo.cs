/*
 * Immutable record of one translation language: its V code, M code, display name and whether it is
 * written right to left. The constructor takes the M code before the name.
 */
using Newtonsoft.Json;
using V5LiteCommon;
using V5LiteCommon.Extensions;

namespace V5Lite.Translation
{
    public class TranslateLanguageCodeInfo
    {
        public string VCode { get; private set; } = null;
        public string Name { get; private set; } = null;
        public string MCode { get; private set; } = null;
        public bool IsRightToLeft { get; private set; } = false;

        public TranslateLanguageCodeInfo(string vCode, string mCode, string name, bool isRightToLeft)
        {
            this.VCode = vCode;
            this.Name = name;
            this.MCode = mCode;
            this.IsRightToLeft = isRightToLeft;
        }
    }
}
