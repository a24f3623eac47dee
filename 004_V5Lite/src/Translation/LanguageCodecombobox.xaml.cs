using System.Windows;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows.Controls;
using Reactive.Bindings.Extensions;

namespace V5Lite.Translation
{
    /// <summary>
    /// ComboBox for LanguageCode Selection
    /// </summary>
    public partial class LanguageCodeComboBox : ComboBox
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LanguageCodeComboBox()
        {
            // Builds the ComboBox from its XAML.
            InitializeComponent();
        }
    }
}
