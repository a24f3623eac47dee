using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook //あえて名前空間を揃える
{
    /// <summary>
    /// Outlookの選択可能対象
    /// https://msdn.microsoft.com/ja-jp/library/aa213994(v=office.11).aspx
    /// </summary>
    [ComImport]
    [Guid("00063002-0000-0000-C000-000000000046")]
    public interface _NameSpace
    {
        /// <summary>
        /// デフォルトフォルダ取得
        ///  https://msdn.microsoft.com/en-us/library/office/microsoft.office.interop.outlook._namespace.getdefaultfolder.aspx?f=255&MSPPError=-2147217396
        /// </summary>
        /// <param name="FolderType"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8459)]
        Microsoft.Office.Interop.Outlook.MAPIFolder GetDefaultFolder([In] Microsoft.Office.Interop.Outlook.OlDefaultFolders FolderType);

        /// <summary>
        /// ログオン
        /// https://msdn.microsoft.com/en-us/library/office/microsoft.office.interop.outlook._namespace.logon.aspx?f=255&MSPPError=-2147217396
        /// </summary>
        /// <param name="Profile"></param>
        /// <param name="Password"></param>
        /// <param name="ShowDialog"></param>
        /// <param name="NewSession"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8453)]
        void Logon([In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Profile, [In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Password, [In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowDialog, [In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object NewSession);
    }
}
