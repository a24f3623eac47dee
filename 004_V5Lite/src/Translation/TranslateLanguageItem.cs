/*
 * Describes one selectable translation language. Every value is fixed by the constructor except
 * IsEnabled, which can change afterwards. The constructor takes the values in the same order as
 * the properties are declared, so callers must keep that order.
 */
namespace V5Lite.Translation
{
    /// <summary>
    /// TranslateLanguage
    /// </summary>
    public class TranslateLanguageItem : BindableBase
    {
        /// <summary>IsValue</summary>
        public bool IsValue { get; private set; }

        private bool isEnabled;
        /// <summary>IsEnabled</summary>
        public bool IsEnabled
        {
            // IsEnabled is the only property with a public setter. It is written through
            // BindableBase.SetProperty, the only route in this class by which a change can be
            // reported to bindings.
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        /// <summary>VCode</summary>
        public string VCode { get; private set; }

        /// <summary>Name</summary>
        public string Name { get; private set; }

        /// <summary>MCode</summary>
        public string MCode { get; private set; }

        /// <summary>FlowDierection</summary>
        public bool IsRightToLeft { get; private set; }

        /// <summary>Column</summary>
        public int Column { get; private set; }

        /// <summary>Row</summary>
        public int Row { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public TranslateLanguageItem(bool isValue, bool isEnabled, string vCode, string name, string mCode, bool isRightToLeft, int column, int row)
        {
            IsValue = isValue;
            // Assigning through the property rather than the field sends the initial value through
            // SetProperty as well.
            IsEnabled = isEnabled;
            VCode = vCode;
            Name = name;
            MCode = mCode;
            IsRightToLeft = isRightToLeft;
            Column = column;
            Row = row;
        }
    }
}
