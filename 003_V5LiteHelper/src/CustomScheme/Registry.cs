/*
 * Registers the mtg5-helper URL scheme under the current user's classes, so opening such a link
 * runs this executable with the link as its argument.
 */
using System;
using System.Windows;
using V5LiteCommon;

namespace V5LiteHelper.CustomScheme
{
    public class Registry
    {
		public static void Register()
		{
			try 
			{
				var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SCHEME_REG_PATH);
				// An empty URL Protocol value marks the key as a URL scheme handler.
				key.SetValue("URL Protocol", string.Empty);

				var path = System.IO.Path.GetFullPath(System.Windows.Forms.Application.ExecutablePath);
				// The quotes keep an executable path that contains spaces as one argument, and %1
				// becomes the link; any error is only logged.
				key.CreateSubKey(COMMAND_REG_PATH).SetValue(string.Empty, string.Format("\"{0}\" %1", path));
			}
			catch( Exception e ) 
			{
				Logging.Instance.Log(VM5LoggingBase.Level.WARN, "Registry#Register Custom URL Scheme Registration Error. {0} : {1}", e, e.Message );
			}
		}
		static readonly string SCHEME_REG_PATH = string.Format( @"{0}\{1}", CLASSES_REG_PATH, "mtg5-helper" );
		/// <summary>
		/// レジストリのパスを表す文字列を取得
		/// </summary>
		/// レジストリカスタムスキーム登録を
		/// HKCU\Software\Classes\[MIME]\shell\open\command
		/// で行うため
		/// "Software\Classes"
		const string CLASSES_REG_PATH = @"Software\Classes";
		/// HKCU\Software\Classes\[MIME]\shell\open\command
		/// の"shell\open\command"
		const string COMMAND_REG_PATH = @"shell\open\command";
	}
}
