using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook //あえて名前空間を揃える
{
    /// <summary>
    /// カレンダー情報取得
    /// </summary>
    [ComImport]
    [Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
        /// <summary>
        /// カレンダー情報取得
        /// https://msdn.microsoft.com/en-us/library/office/microsoft.office.interop.outlook._mapifolder.gettable.aspx?f=255&MSPPError=-2147217396
        /// </summary>
        /// <param name="Filter"></param>
        /// <param name="TableContents"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed.")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(64285)]
        Microsoft.Office.Interop.Outlook.Table GetTable([In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Filter, [In][Optional][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TableContents);
    }
}
