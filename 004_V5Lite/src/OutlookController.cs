/*
 * Reads the current user's Outlook contacts through Outlook COM automation and turns each one into
 * an address item with labeled phone numbers, and also checks the registry for an Outlook version
 * newer than 12. GetAddressItems gets the Outlook application object from GetApplicationObject,
 * which caches it in a field, checks that it still responds, and attaches to a running Outlook or
 * starts one when needed. The contacts are read as a single table of fourteen columns, and each
 * row becomes an AddressItem. Only contacts with at least one phone number are returned.
 * IsOutlookInstalled is independent and only reads the registry.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Collections.ObjectModel;
using V5LiteCommon;

namespace V5Lite
{
    using Resources = V5LiteCommon.Properties.Resources;

    /// <summary>
    /// Outlook操作を担当
    /// </summary>
    public class OutlookController
    {
        /// <summary>
        /// Cached Outlook application object shared by calls to GetApplicationObject; null until
        /// the first successful attach, and reset to null when the cached object stops responding
        /// or a new attach fails.
        /// </summary>
        Microsoft.Office.Interop.Outlook.Application outlookApp;

        // Create a new instance.
        public OutlookController()
        {

        }

        // get my outlook application object. if it does not exist, make a new instance. 
        private Microsoft.Office.Interop.Outlook.Application GetApplicationObject()
        {
            // Returns the cached object if it still answers; otherwise tries to attach to a
            // running Outlook, then falls back to creating one; returns null when every attempt
            // fails.
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] GetApplicationObject()");
            // check if existing outlookApp is still active.
            if (outlookApp != null)
            {
                try
                {
                    // Reading Version is only a liveness probe and the value is discarded; if
                    // Outlook has exited, the call throws, and the catch below clears the cache so
                    // a fresh attach is attempted.
                    string outversion = outlookApp.Version;
                    Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] GetApplicationObject()");
                    return outlookApp;
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "Exception:{0}", e);
                    outlookApp = null;
                }
            }

            // make a new instance of Outlook.exe
            Microsoft.Office.Interop.Outlook.Application tmpOutlook = null;

            // Attaching to the running instance is tried only when a process named OUTLOOK exists;
            // otherwise the code goes straight to creating a new instance.
            if (Process.GetProcessesByName("OUTLOOK").Count() > 0)
            {
                try
                {
                    // get Outlook application Object if Outlook.exe is already running.
                    tmpOutlook = Marshal.GetActiveObject("Outlook.Application") as Microsoft.Office.Interop.Outlook.Application;
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "  GetActiveObject() error:{0}", e);
                    tmpOutlook = null;
                }
            }
            // Reached both when no Outlook process was found and when attaching to the running one
            // failed.
            if (tmpOutlook == null)
            {
                try
                {
                    tmpOutlook = new Microsoft.Office.Interop.Outlook.Application();

                    // A newly created instance is logged on to MAPI before use; empty profile and
                    // password strings and Type.Missing for the remaining arguments leave the
                    // profile choice to Outlook's defaults.
                    Microsoft.Office.Interop.Outlook.NameSpace ns = tmpOutlook.GetNamespace("MAPI");
                    ns.Logon(String.Empty, String.Empty, Type.Missing, Type.Missing);
                }
                catch (Exception e)
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "  GetApplicationObject() error:{0}", e);
                    tmpOutlook = null;
                }
            }
            // On failure this stores null, so the next call starts over instead of reusing a
            // broken object.
            outlookApp = tmpOutlook;
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] GetApplicationObject()");
            return outlookApp;
        }

        /// <summary>
        /// Outlookがインストールされているかどうか判定する。
        /// </summary>
        /// <memo>
        /// バージョン12より新しいOutlookがインストールされている場合のみインストール済みと判定する。
        /// インストールの有無はレジストリから取得する。
        /// 亜種としてWinmailやMS-Mailなどがあるが、これらをインストールしているのは少数と思われるため、判定はしない。
        /// </memo>
        public bool IsOutlookInstalled()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] IsOutlookInstalled()");

            // Looks only under the current user's hive, read-only; a missing Office key means no
            // Office product has registered settings for this user.
            Microsoft.Win32.RegistryKey officeKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                @"Software\Microsoft\Office",
                false);
            if (officeKey == null) // Officeインストールの有無チェック
            {
                Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] IsOutlookInstalled() Not installed.");
                return false;
            }

            // Each subkey name is treated as an Office version such as "16.0", whose application
            // subkeys are inspected next.
            string[] versions = officeKey.GetSubKeyNames();
            if (0 < versions.Length)
            {
                foreach (string officeVersion in versions)
                {
                    Microsoft.Win32.RegistryKey outlookKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                                                        @"Software\Microsoft\Office\" + officeVersion,
                                                        false);
                    if (outlookKey != null)
                    {
                        string[] outlookApps = outlookKey.GetSubKeyNames();
                        if (0 < outlookApps.Length)
                        {
                            // Any application subkey whose name contains "Outlook" qualifies the
                            // version; the first qualifying version newer than 12 ends the search.
                            foreach (string scribbleApp in outlookApps)
                            {
                                if (scribbleApp.Contains("Outlook") == true)
                                {
                                    // The major version is the text before the first dot, e.g.
                                    // "16.0" gives "16", and 16 > 12 returns true, while "12.0"
                                    // gives 12 and is rejected. Names without a dot are skipped.
                                    int keyDotPos = officeVersion.IndexOf(".");
                                    if (0 <= keyDotPos)
                                    {
                                        string prefixKey = officeVersion.Substring(0, keyDotPos);
                                        if (12 < int.Parse(prefixKey))
                                        {
                                            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] IsOutlookInstalled() is Outlook {0} Installed.", prefixKey);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no Office key, no version subkeys or no qualifying Outlook version
            // newer than 12 was found.
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] IsOutlookInstalled()");
            return false;
        }

        /// <summary>
        /// Outlookからアドレスリストを取得する
        /// </summary>
        public ObservableCollection<AddressItem> GetAddressItems()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[In] GetAddressList()");

            ObservableCollection<AddressItem> addressItems = new ObservableCollection<AddressItem>();

            // If Outlook cannot be reached, an empty collection is returned rather than null, so
            // callers can always enumerate the result.
            if (GetApplicationObject() == null)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] GetAddressList()");
                return addressItems;
            }

            // GetApplicationObject is called again here; it re-probes the cached object and
            // normally returns the same instance, then the default Contacts folder is read as a
            // table.
            var tableItems = GetApplicationObject().Session.GetDefaultFolder(
                Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts
                ).GetTable(Type.Missing, Type.Missing);

            // Default columns are removed so that the array column indices used below (0 to 13)
            // match exactly the order in which these fourteen columns are added.
            tableItems.Columns.RemoveAll();
            tableItems.Columns.Add("FullName"); // 氏名
            tableItems.Columns.Add("CompanyName"); // 会社名
            tableItems.Columns.Add("AssistantTelephoneNumber"); // 補助電話
            tableItems.Columns.Add("BusinessTelephoneNumber"); // 仕事用電話番号
            tableItems.Columns.Add("Business2TelephoneNumber"); // 会社用電話番号
            tableItems.Columns.Add("CallbackTelephoneNumber"); // コールバック
            tableItems.Columns.Add("CarTelephoneNumber"); // 車載電話
            tableItems.Columns.Add("CompanyMainTelephoneNumber"); // 会社代表番号
            tableItems.Columns.Add("HomeTelephoneNumber"); // 自宅電話番号
            tableItems.Columns.Add("Home2TelephoneNumber"); // 自宅用電話番号
            tableItems.Columns.Add("MobileTelephoneNumber"); // 携帯電話
            tableItems.Columns.Add("OtherTelephoneNumber"); // その他の電話
            tableItems.Columns.Add("PrimaryTelephoneNumber"); // プライマリ番号
            tableItems.Columns.Add("RadioTelephoneNumber"); // 無線呼び出し

            // With zero rows, GetArray is not called and the empty collection is returned.
            int rowCount = tableItems.GetRowCount();

            if (1 <= rowCount)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "table.GetArray({0}) call.", rowCount);
                // GetArray returns a two-dimensional array indexed as [row, column] holding up to
                // rowCount rows; it is handled as dynamic because its element types come from COM.
                dynamic tableArray = tableItems.GetArray(rowCount);
                Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "table.GetArray() returnd.");
                // The upper bound of dimension 0 is the last row index, so every returned row is
                // visited once.
                for (int i = 0; i <= tableArray.GetUpperBound(0); i++)
                {
                    // Missing names and company names become empty strings so AddressItem never
                    // receives null for them.
                    dynamic fullName = tableArray.GetValue(i, 0);
                    if (fullName == null)
                    {
                        fullName = String.Empty;
                    }

                    dynamic companyName = tableArray.GetValue(i, 1);
                    if (companyName == null)
                    {
                        companyName = String.Empty;
                    }

                    AddressItem newItem = new AddressItem(fullName, companyName);

                    // Telephone Numbers
                    // Assistant tel
                    string tel = tableArray.GetValue(i, 2);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.ASSISTANT_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Business tel
                    tel = tableArray.GetValue(i, 3);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.BUSINESS_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Business² tel
                    tel = tableArray.GetValue(i, 4);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.BUSINESS2_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Callback tel
                    tel = tableArray.GetValue(i, 5);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.CALLBACK_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Car tel
                    tel = tableArray.GetValue(i, 6);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.CAR_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Company Main tel
                    tel = tableArray.GetValue(i, 7);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.COMPANY_MAIN_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Home tel
                    tel = tableArray.GetValue(i, 8);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.HOME_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Home² tel
                    tel = tableArray.GetValue(i, 9);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.HOME2_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Mobile tel
                    tel = tableArray.GetValue(i, 10);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.MOBILE_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Other tel
                    tel = tableArray.GetValue(i, 11);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.OTHER_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Primary tel
                    tel = tableArray.GetValue(i, 12);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.PRIMARY_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Radio tel
                    tel = tableArray.GetValue(i, 13);
                    if ((tel != null) && (tel != String.Empty))
                    {
                        PhoneNumber newContact = new PhoneNumber(Resources.RADIO_TEL_LABEL, tel);
                        newItem.PhoneNumbers.Add(newContact);
                    }

                    // Contacts without any phone number are dropped; their names and companies are
                    // discarded.
                    if (newItem.PhoneNumbers.Count() > 0)
                    {
                        addressItems.Add(newItem);
                    }
                }
            }
            Logging.Instance.Log(VM5LoggingBase.Level.VERBOSE, "[Out] GetAddressList()");
            // Items keep the row order returned by the table.
            return addressItems;
        }
    }
}
