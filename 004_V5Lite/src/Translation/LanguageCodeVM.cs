/*
 * Holds a bindable list of language items, a selected index and an enabled flag for one language
 * selection control. Update replaces the whole collection, either as a flat list or as a grid of
 * fixed-height columns with placeholder items filling the last column. The selection helpers find
 * items by their code and index into whatever collection is current. Update does not touch
 * SelectedIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using V5LiteCommon;

namespace V5Lite.Translation
{
    public class LanguageCodeVM : BindableBase
    {
        private ObservableCollection<TranslateLanguageItem> languages = new ObservableCollection<TranslateLanguageItem>();
        private bool isEnabled;
        private int selectedIndex;

        /// <summary>
        /// Raised on every assignment to SelectedIndex, including the -1 set by Clear, whether or
        /// not the value changed.
        /// </summary>
        public event Action OnSelectionChangedEvent;

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            private set
            {
                this.SetProperty(ref this.isEnabled, value, "IsEnabled");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                this.SetProperty(ref this.selectedIndex, value, "SelectedIndex");
                if (this.OnSelectionChangedEvent != null)
                {
                    // The event call does not depend on what SetProperty returns, so setting the
                    // same index again still notifies subscribers.
                    this.OnSelectionChangedEvent();
                }
            }
        }

        public ObservableCollection<TranslateLanguageItem> Languages
        {
            get
            {
                return this.languages;
            }

            private set
            {
                this.SetProperty(ref this.languages, value, "Languages");
            }
        }

        public LanguageCodeVM()
        {
            this.Clear();
        }

        public void Clear()
        {
            IsEnabled = false;
            // -1 means nothing is selected. Every helper below checks for an index of 0 or more
            // before reading Languages.
            SelectedIndex = -1;
        }

        public void Update(List<TranslateLanguageCodeInfo> translateLang)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] LanguageCodeVM.Update()");
            ObservableCollection<TranslateLanguageItem> fromLanguages = new ObservableCollection<TranslateLanguageItem>();

            for (int i = 0; i < translateLang.Count; i++)
            {
                // In the flat layout every item is a real, enabled entry in column 0, with its
                // list position as the row.
                fromLanguages.Add(new TranslateLanguageItem(true, true, translateLang[i].VCode, translateLang[i].Name, translateLang[i].MCode, translateLang[i].IsRightToLeft, 0, i));
            }

            this.Languages = fromLanguages;
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] LanguageCodeVM.Update()");
        }

        public void Update(List<TranslateLanguageCodeInfo> translateLang, int maxRowsInView)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[In] LanguageCodeVM.Update2()");
            ObservableCollection<TranslateLanguageItem> toLanguages = new ObservableCollection<TranslateLanguageItem>();

            int sum = translateLang.Count;
            // x counts the full columns. With 45 languages and 20 rows, x is 2 (indices 0 to 39)
            // and y is 5. maxRowsInView must not be zero, since it is a divisor.
            int x = sum / maxRowsInView;
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < maxRowsInView; j++)
                {
                    int index = maxRowsInView * i + j;
                    toLanguages.Add(new TranslateLanguageItem(true, true, translateLang[index].VCode, translateLang[index].Name, translateLang[index].MCode, translateLang[index].IsRightToLeft, i, j));
                }
            }

            // The partial column sits right after the full ones. With 45 languages, indices 40 to
            // 44 go to column 2, rows 0 to 4.
            int columnForPaddingItem = x;
            int y = sum % maxRowsInView;
            for (int i = 0; i < y; i++)
            {
                int index = maxRowsInView * x + i;
                toLanguages.Add(new TranslateLanguageItem(true, true, translateLang[index].VCode, translateLang[index].Name, translateLang[index].MCode, translateLang[index].IsRightToLeft, columnForPaddingItem, i));
            }

            // Pads the last column to a full maxRowsInView rows. With 45 languages this adds rows
            // 5 to 19 of column 2. With 40 languages y is 0, so a whole column 2 of 20
            // placeholders is added. With no languages, column 0 is all placeholders.
            for (int j = y; j < maxRowsInView; j++)
            {
                // Placeholders are not values, are disabled and have empty codes, so GetIndex,
                // which rejects empty codes, never returns them.
                toLanguages.Add(new TranslateLanguageItem(false, false, string.Empty, string.Empty, string.Empty, false, columnForPaddingItem, j));
            }

            this.Languages = toLanguages;
            Logging.Instance.Log(VM5LoggingBase.Level.Trace, "[Out] LanguageCodeVM.Update2()");
        }

        public void SelectItem(string vCode)
        {
            // The control is enabled even when the code is not found. In that case the selection
            // becomes -1.
            this.IsEnabled = true;
            this.SelectedIndex = this.GetIndex(vCode);
        }

        /// <summary>
        /// Returns the position of the first item whose VCode matches, or -1 for a null or empty
        /// code or no match.
        /// </summary>
        private int GetIndex(string vCode)
        {
            if (string.IsNullOrEmpty(vCode))
            {
                return -1;
            }

            ObservableCollection<TranslateLanguageItem> lang = this.Languages;
            for (int i = 0; i < lang.Count; i++)
            {
                if (lang[i].VCode == vCode)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool IsSelectded(string vCode)
        {
            bool result = false;
            // The index check runs first, so with no selection Languages is never indexed and the
            // result is false.
            if (this.SelectedIndex >= 0 && vCode == this.Languages[this.SelectedIndex].VCode)
            {
                result = true;
            }

            return result;
        }

        public bool IsSelectedValue()
        {
            bool ret = false;

            if (this.SelectedIndex >= 0)
            {
                ret = true;
            }

            return ret;
        }

        public bool IsSelectedValidValueExcept(string invalidValue)
        {
            bool result = false;
            // True only when something is selected and its code differs from invalidValue.
            if (this.SelectedIndex >= 0 && this.Languages[this.SelectedIndex].VCode != invalidValue)
            {
                result = true;
            }

            return result;
        }

        public TranslateLanguageItem GetSelectedItem()
        {
            TranslateLanguageItem result = null;
            if (this.SelectedIndex >= 0)
            {
                result = this.Languages[this.SelectedIndex];
            }

            return result;
        }

        /// <summary>
        /// Enables every real item except the ones sharing the given item's code, which are
        /// disabled. Placeholders keep their state. A null item changes nothing.
        /// </summary>
        public void SetDisable(TranslateLanguageItem item)
        {
            if (item == null)
            {
                return;
            }

            string vCode = item.VCode;
            for (int i = 0; i < this.languages.Count; i++)
            {
                if (languages[i].IsValue == true)
                {
                    languages[i].IsEnabled = (vCode != languages[i].VCode) ? true : false;
                }
            }
        }
    }
}
