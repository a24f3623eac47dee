/*
 * Returns the LCID of the given culture, or of the current thread's culture when none is passed.
 */
using System.Globalization;

namespace V5LiteCommon.Util
{
    public class CultureUtil
    {
        public static readonly int LCIDJaJp = 0x0411;

        public static int GetLCID(CultureInfo cultureInfo = null) => (cultureInfo ?? CultureInfo.CurrentCulture).LCID;
    }

}
