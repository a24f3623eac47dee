/*
 * Debug-mode settings window for logging. The constructor fills the level and preset combo boxes
 * with fixed strings, then copies the values held by LogSettingManager into the controls. The user
 * edits the fields directly or picks a preset, which overwrites every level and rotation field at
 * once. On OK the inputs are validated field by field and copied back into the same
 * LogSettingManager instance. The two log files are then test-opened in the chosen directory, and
 * only after that are the settings saved and a restart requested through App. The view model
 * raises CloseRequired to close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using V5Lite;
using System.Windows.Forms;
using System.Diagnostics;

namespace V5LiteHelper
{
    /// <summary>
    /// デバッグモードウィンドウ
    /// </summary>
    public partial class DebugModeWindow : Window
    {
        /// <summary>
        /// Holds both the values loaded from configuration and the edited values: SetUIConfigParam
        /// reads from it, and GetUIModifiedParam overwrites it just before Save.
        /// </summary>
        private LogSettingManager logSettingManager;
        /// <summary>
        /// Kept so that OKButton_Click can set the restart flag and start the exit after a
        /// successful save.
        /// </summary>
        private App app;

        private DebugModeWindowVM ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DebugModeWindow(App app)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[In] DebugModeWindow()");

            this.app = app;

            // Setting DataContext here means the XAML bindings find it as soon as
            // InitializeComponent creates the controls. CloseRequired is wired to CloseSelf so
            // that the view model can close this window.
            ViewModel = new DebugModeWindowVM( app, new DebugModeWindowsDRTabVM( new PersistenceManager()));
            this.DataContext = ViewModel;
            ViewModel.CloseRequired += CloseSelf;

            // The named controls exist only after InitializeComponent, so all combo-box filling
            // follows it. The items are plain strings, and later code selects an item by assigning
            // an equal string to SelectedItem, so these spellings must match the strings stored in
            // LogSettingManager and used by the presets.
            InitializeComponent();

            //ログレベルのコンボボックスを設定
            LogLebelCombBox.Items.Add( "NONE" );
            LogLebelCombBox.Items.Add( "ERROR" );
            LogLebelCombBox.Items.Add( "WARNING" );
            LogLebelCombBox.Items.Add( "INFO" );
            LogLebelCombBox.Items.Add( "DEBUG" );

            //ログ取得設定のコンボボックスを設定
            SettingPatternComboBox.Items.Add( "Default" );
            // These three names are compared literally in SettingPatternComboBox_SelectionChanged,
            // so renaming one here requires the same change there.
            SettingPatternComboBox.Items.Add( "Pattern 1" );
            SettingPatternComboBox.Items.Add( "All" );

            //VWBログレベルのコンボボックスを設定
            LibWbLogLebelCombBox.Items.Add("OFF");
            LibWbLogLebelCombBox.Items.Add("CRITICAL");
            LibWbLogLebelCombBox.Items.Add("ERROR");
            LibWbLogLebelCombBox.Items.Add("WARNING");
            LibWbLogLebelCombBox.Items.Add("INFO");
            LibWbLogLebelCombBox.Items.Add("DEBUG");
            LibWbLogLebelCombBox.Items.Add("TRACE");

            //VidyoコアSDKのログレベルのコンボボックスを設定
            LibConfLogLevel1CombBox.Items.Add("OFF");
            LibConfLogLevel1CombBox.Items.Add("FATAL");
            LibConfLogLevel1CombBox.Items.Add("ERROR");
            LibConfLogLevel1CombBox.Items.Add("WARNING");
            LibConfLogLevel1CombBox.Items.Add("INFO");
            LibConfLogLevel1CombBox.Items.Add("DEBUG");
            LibConfLogLevel1CombBox.Items.Add("SENT");
            LibConfLogLevel1CombBox.Items.Add("RECEIVED");
            LibConfLogLevel1CombBox.Items.Add("ENTER");
            LibConfLogLevel1CombBox.Items.Add("LEAVE");

            // This must run after every combo box is filled, because SetUIConfigParam selects
            // entries by value and can only match items already present.
            logSettingManager = new LogSettingManager();
            //UIにコンフィグ設定されている値をセットする
            SetUIConfigParam();

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.Info, "[Out] DebugModeWindow()");
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        private void CloseSelf()
        {
            // Handler for the view model's CloseRequired event.
            this.Close();
        }

        /// <summary>
        /// 参照ボタンを押したとき
        /// </summary>
        private void SearchFolder( object sender, RoutedEventArgs e )
        {
            // This uses the WinForms folder dialog. Only an OK result changes the text box, so
            // Cancel leaves the previous path in place.
            var dialog = new FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
            dialog.ShowNewFolderButton = true;

            //OKボタンがクリックされたとき
            if ( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                this.OutputDirectoryTextBox.Text = dialog.SelectedPath;
            }
        }
        /// <summary>
        /// 文字列が数字かどうか
        /// </summary>
        private bool CheckIsNumber( string content )
        {
            // Accepts anything int.TryParse accepts, including a leading sign and surrounding
            // whitespace. An empty or null string, or a value beyond the Int32 range such as
            // 3000000000, returns false.
            int result = 0;
            if ( int.TryParse( content, out result ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the control values back into logSettingManager without saving. It is called only
        /// after CheckInputParam has passed, so the int.Parse calls normally succeed. If one does
        /// throw, the exception is swallowed, and that field and every later field in the same try
        /// block keep their previous values.
        /// </summary>
        private void GetUIModifiedParam()
        {
            // UI情報から、ログ出力ディレクトリのパスを取得して編集（+\\）
            string modifiedLogFileDir = PathTool.AppendBackSlashIfNotEndWith( OutputDirectoryTextBox.Text );

            logSettingManager.LOG_FILE_DIR = modifiedLogFileDir;
            // SelectedItem is one of the fixed strings added in the constructor, so ToString
            // returns that string.
            logSettingManager.LOG_LEVEL = LogLebelCombBox.SelectedItem.ToString();
            try
            {
                logSettingManager.ROTATE_FILE_COUNT = int.Parse( RotateFileCountText.Text );
                logSettingManager.ROTATE_FILE_SIZE = int.Parse( RotateFileSizeText.Text );
            }
            catch ( Exception )
            {
            }

            // The library log directory always follows the helper's directory; no separate control
            // sets it.
            logSettingManager.LIB_LOG_FILE_DIR = logSettingManager.LOG_FILE_DIR;
            logSettingManager.LIB_CONF_LOG_LEVEL_FOR_EVSATOR = LibConfLogLevel1CombBox.SelectedItem.ToString();
            logSettingManager.LIB_CONF_LOG_LEVEL_FOR_VIDYO = LibConfLogLevel2Text.Text;
            try
            {
                logSettingManager.LIB_CONF_ROTATE_CONFERENCE_COUNT = int.Parse( LibConfRotateConferenceCountText.Text );
                logSettingManager.LIB_CONF_ROTATE_FILE_COUNT = int.Parse( LibConfRotateFileCountText.Text );
                logSettingManager.LIB_CONF_ROTATE_FILE_SIZE = int.Parse( LibConfRotateFileSizeText.Text );
            }
            catch ( Exception )
            {
            }

            logSettingManager.LIB_WB_LOG_LEVEL = LibWbLogLebelCombBox.SelectedItem.ToString();
            try
            {
                logSettingManager.LIB_WB_ROTATE_FILE_COUNT = int.Parse(LibWbRotateFileCountText.Text);
                logSettingManager.LIB_WB_ROTATE_FILE_SIZE = int.Parse(LibWbRotateFileSizeText.Text);
            }
            catch ( Exception )
            {
            }
        }
        /// <summary>
        /// Configに設定されている値をUIにセットする
        /// </summary>
        private void SetUIConfigParam()
        {
            // Inverse of GetUIModifiedParam: numbers are shown with ToString, and each combo
            // selection is made by assigning the stored string, which selects an item only if it
            // equals one of the added strings.
            OutputDirectoryTextBox.Text = logSettingManager.LOG_FILE_DIR;
            LogLebelCombBox.SelectedItem = logSettingManager.LOG_LEVEL;
            RotateFileCountText.Text = logSettingManager.ROTATE_FILE_COUNT.ToString();
            RotateFileSizeText.Text = logSettingManager.ROTATE_FILE_SIZE.ToString();

            LibConfLogLevel1CombBox.SelectedItem = logSettingManager.LIB_CONF_LOG_LEVEL_FOR_EVSATOR;
            LibConfLogLevel2Text.Text = logSettingManager.LIB_CONF_LOG_LEVEL_FOR_VIDYO;
            LibConfRotateConferenceCountText.Text = logSettingManager.LIB_CONF_ROTATE_CONFERENCE_COUNT.ToString();
            LibConfRotateFileCountText.Text = logSettingManager.LIB_CONF_ROTATE_FILE_COUNT.ToString();
            LibConfRotateFileSizeText.Text = logSettingManager.LIB_CONF_ROTATE_FILE_SIZE.ToString();

            LibWbLogLebelCombBox.SelectedItem = logSettingManager.LIB_WB_LOG_LEVEL;
            LibWbRotateFileSizeText.Text = logSettingManager.LIB_WB_ROTATE_FILE_SIZE.ToString();
            LibWbRotateFileCountText.Text = logSettingManager.LIB_WB_ROTATE_FILE_COUNT.ToString();
        }
        /// <summary>
        /// キャンセルボタンを押したとき
        /// </summary>
        private void CancelButton_Click( object sender, RoutedEventArgs e )
        {
            // Closes without saving. GetUIModifiedParam is not called, so logSettingManager keeps
            // its loaded values.
            this.Close();
        }
        /// <summary>
        /// OKボタンを押したとき
        /// </summary>
        private void OKButton_Click( object sender, RoutedEventArgs e )
        {
            // The order matters. Validation comes first so that int.Parse in GetUIModifiedParam
            // sees valid numbers, then the copy into logSettingManager, then the write test
            // against the directory now held there. Any failure returns with the window still open
            // and nothing saved.
            if ( false == CheckInputParam() )
            {
                return;
            }

            GetUIModifiedParam();

            if ( false == CheckWritePermission( logSettingManager.LOG_FILE_DIR ) )
            {
                return;
            }

            logSettingManager.Save();

            // The window is closed first, and IsPerformRestart is set before StartExit so the flag
            // is already in place when the exit begins.
            this.Close();

            //アプリケーションを再起動する
            app.IsPerformRestart = true;
            app.StartExit();
        }

        /// <summary>
        /// Returns false for an empty path. Otherwise it calls Directory.CreateDirectory on the
        /// text and maps any exception to false. Creating the directory is a side effect that stays
        /// even if a later field fails validation.
        /// </summary>
        private bool IsAbleToCreateFile()
        {
            if ( this.OutputDirectoryTextBox.Text == string.Empty )
            {
                return false;
            }
            if ( !File.Exists( OutputDirectoryTextBox.Text ) )
            {
                try
                {
                    Directory.CreateDirectory( OutputDirectoryTextBox.Text );
                }
                catch ( Exception )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 各入力値のバリデーションを実施
        /// </summary>
        private bool CheckInputParam()
        {
            //値のチェック
            bool result1 = OutputDirectoryTextBox.Text != string.Empty;
            // All results are computed up front, but only the first failing field in the fixed
            // order below is highlighted. Any other invalid fields stay white.
            bool result2 = this.CheckIsNumber( this.RotateFileCountText.Text );
            bool result3 = this.CheckIsNumber( this.RotateFileSizeText.Text );

            bool result4 = LibConfLogLevel2Text.Text != string.Empty;
            bool result5 = this.CheckIsNumber( this.LibConfRotateConferenceCountText.Text );
            bool result6 = this.CheckIsNumber( this.LibConfRotateFileCountText.Text );
            bool result7 = this.CheckIsNumber( this.LibConfRotateFileSizeText.Text );

            bool result8 = this.CheckIsNumber(this.LibWbRotateFileCountText.Text);
            bool result9 = this.CheckIsNumber(this.LibWbRotateFileSizeText.Text);
            
            //背景色をリセット
            this.OutputDirectoryTextBox.Background = Brushes.White;
            // Every field is reset to white with an empty warning before checking, so a marker
            // left from an earlier OK press disappears once that field is corrected.
            this.RotateFileCountText.Background = Brushes.White;
            this.RotateFileSizeText.Background = Brushes.White;

            this.LibConfLogLevel2Text.Background = Brushes.White;
            this.LibConfRotateConferenceCountText.Background = Brushes.White;
            this.LibConfRotateFileCountText.Background = Brushes.White;
            this.LibConfRotateFileSizeText.Background = Brushes.White;
            
            this.LibWbRotateFileCountText.Background = Brushes.White;
            this.LibWbRotateFileSizeText.Background = Brushes.White;

            //入力のWarningを消す
            this.OutputDirectoryWarning.Content = string.Empty;
            this.RotateFileCountWarning.Content = string.Empty;
            this.RotateFileSizeWarning.Content = string.Empty;

            this.LibConfLogLevel2Warning.Content = string.Empty;
            this.LibConfRotateConferenceCountWarning.Content = string.Empty;
            this.LibConfRotateFileCountWarning.Content = string.Empty;
            this.LibConfRotateFileSizeWarning.Content = string.Empty;

            this.LibWbRotateFileCountWarning.Content = string.Empty;
            this.LibWbRotateFileSizeWarning.Content = string.Empty;

            if ( result1 == false )
            {
                this.OutputDirectoryTextBox.Background = Brushes.Red;
                this.OutputDirectoryWarning.Content = "Value is not correct.";
                return false;
            }

            if ( result2 == false )
            {
                this.RotateFileCountText.Background = Brushes.Red;
                this.RotateFileCountWarning.Content = "Value is not correct.";
                return false;
            }
            if ( result3 == false )
            {
                this.RotateFileSizeText.Background = Brushes.Red;
                this.RotateFileSizeWarning.Content = "Value is not correct.";
                return false;
            }

            if ( result4 == false )
            {
                this.LibConfLogLevel2Text.Background = Brushes.Red;
                this.LibConfLogLevel2Warning.Content = "Value is not correct.";
                return false;
            }
            if ( result5 == false )
            {
                this.LibConfRotateConferenceCountText.Background = Brushes.Red;
                this.LibConfRotateConferenceCountWarning.Content = "Value is not correct.";
                return false;
            }
            if ( result6 == false )
            {
                this.LibConfRotateFileCountText.Background = Brushes.Red;
                this.LibConfRotateFileCountWarning.Content = "Value is not correct.";
                return false;
            }
            if ( result7 == false )
            {
                this.LibConfRotateFileSizeText.Background = Brushes.Red;
                this.LibConfRotateFileSizeWarning.Content = "Value is not correct.";
                return false;
            }

            // The directory test runs after the main and LibConf fields but before the two LibWb
            // fields. A bad LibWb value is therefore reported only after the directory has already
            // been created.
            if ( IsAbleToCreateFile() == false )
            {
                this.OutputDirectoryTextBox.Background = Brushes.Red;
                this.OutputDirectoryWarning.Content = "Use is not allowed.";
                return false;
            }
            
            if (result8 == false)
            {
                this.LibWbRotateFileCountText.Background = Brushes.Red;
                this.LibWbRotateFileCountWarning.Content = "Value is not correct.";
                return false;
            }
            if (result9 == false)
            {
                this.LibWbRotateFileSizeText.Background = Brushes.Red;
                this.LibWbRotateFileSizeWarning.Content = "Value is not correct.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// ログ設定コンボボックスの選択を変更したとき
        /// </summary>
        private void SettingPatternComboBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // Fills every level and rotation control from a fixed preset; nothing is saved until
            // OK. Levels are selected by string equality with the combo items. Example: choosing
            // "Pattern 1" sets LogLebelCombBox to "DEBUG" and LibConfRotateFileSizeText to "1000",
            // and leaves the output directory as it was.
            string selectedItem = SettingPatternComboBox.SelectedItem.ToString();

            if ( selectedItem == "Default" )
            {
                LogLebelCombBox.SelectedItem = "INFO";
                RotateFileCountText.Text = 10.ToString();
                RotateFileSizeText.Text = 500.ToString();

                LibConfLogLevel1CombBox.SelectedItem = "INFO";
                // The presets write this field as a leading level followed by space-separated
                // level@module entries. CheckInputParam only checks that it is not empty.
                LibConfLogLevel2Text.Text = "error warning@VidyoClient warning@VidyoConnector warning@LmiCsConnMgr warning@LmiPortalSession warning@LmiCsEmcp";
                LibConfRotateConferenceCountText.Text = 10.ToString();
                LibConfRotateFileCountText.Text = 10.ToString();
                LibConfRotateFileSizeText.Text = 500.ToString();

                LibWbLogLebelCombBox.SelectedItem = "INFO";
                LibWbRotateFileCountText.Text = 10.ToString();
                LibWbRotateFileSizeText.Text = 500.ToString();
            }
            else if ( selectedItem == "Pattern 1" )
            {
                LogLebelCombBox.SelectedItem = "DEBUG";
                RotateFileCountText.Text = "10";
                RotateFileSizeText.Text = "500";

                LibConfLogLevel1CombBox.SelectedItem = "DEBUG";
                LibConfLogLevel2Text.Text = "error debug@VidyoClient debug@VidyoConnector warning@LmiCsConnMgr warning@LmiPortalSession warning@LmiCsEmcp";
                LibConfRotateConferenceCountText.Text = "10";
                LibConfRotateFileCountText.Text = "10";
                LibConfRotateFileSizeText.Text = "1000";

                LibWbLogLebelCombBox.SelectedItem = "DEBUG";
                LibWbRotateFileCountText.Text = "10";
                LibWbRotateFileSizeText.Text = "500";
            }
            else if ( selectedItem == "All" )
            {
                LogLebelCombBox.SelectedItem = "DEBUG";
                RotateFileCountText.Text = "10";
                RotateFileSizeText.Text = "500";

                LibConfLogLevel1CombBox.SelectedItem = "DEBUG";
                // "All" differs from "Pattern 1" only in this single all@all entry.
                LibConfLogLevel2Text.Text = "all@all";
                LibConfRotateConferenceCountText.Text = "10";
                LibConfRotateFileCountText.Text = "10";
                LibConfRotateFileSizeText.Text = "1000";

                LibWbLogLebelCombBox.SelectedItem = "DEBUG";
                LibWbRotateFileCountText.Text = "10";
                LibWbRotateFileSizeText.Text = "500";
            }
        }
        /// <summary>
        /// 開くボタンを押したとき
        /// </summary>
        private void OpenButton_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                // Process.Start with a directory path opens it through the shell. Any exception,
                // whatever its cause, is reported as a missing directory.
                System.Diagnostics.Process.Start( OutputDirectoryTextBox.Text );
            }
            catch ( Exception )
            {
                System.Windows.Forms.MessageBox.Show( "Directory not exist." );
            }
        }

        /// <summary>
        /// デフォルトパスの設定を押した
        /// </summary>
        private void OutputDirectoryDefaultButton_Click( object sender, RoutedEventArgs e )
        {
            // The true argument is passed unchanged to CustomConstants.GetDefaultLogFolderPath.
            // Only the text box changes until OK is pressed.
            this.OutputDirectoryTextBox.Text = CustomConstants.GetDefaultLogFolderPath( true );
        }

        /// <summary>
        /// Opens the helper and conference log files in targetDir for writing, creating them if
        /// absent, then closes them. File.OpenWrite does not truncate, so existing log content is
        /// kept. Any failure shows a message box and returns false.
        /// </summary>
        private bool CheckWritePermission( string targetDir )
        {
            FileStream fs = null;
            FileStream fs2 = null;
            try
            {
                fs = File.OpenWrite( CustomConstants.GetHelperAppLogFilePath( targetDir ) );
                fs2 = File.OpenWrite( CustomConstants.GetConferenceAppLogFilePath( targetDir ) );
            }
            catch ( Exception )
            {
                System.Windows.Forms.MessageBox.Show( "You can not use this directory." );
                return false;
            }

            fs.Close();
            fs2.Close();
            return true;
        }

    }
}
