/*
 * Carries an array of country code entries with an integer index, both fixed by the constructor
 * and read-only afterwards.
 */
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    public class CountryCodesListUpdateArgs
    {
        public V5CountryCodeCli[] Codes { get; private set; }
        public int Index { get; private set; }

        public CountryCodesListUpdateArgs(V5CountryCodeCli[] codes, int index)
        {
            this.Codes = codes;
            this.Index = index;
        }
    }
}
