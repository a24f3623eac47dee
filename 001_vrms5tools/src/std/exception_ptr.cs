/*
 * Mirrors the native 8-byte exception_ptr layout so managed code can hold it by pointer. Copying
 * and destroying are both delegated to Module1 helpers, which take those pointers directly.
 */
using System.Runtime.InteropServices;
using vrms5tools;


namespace std
{
    #region std::exception_ptr as native C#

    [StructLayout(LayoutKind.Sequential, Size=8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct exception_ptr
    {
        // Methods
        [System.Runtime.CompilerServices.SpecialName]
        unsafe public static void CopyExceptionPtr(exception_ptr* destination, exception_ptr* source)
        {
            Module1.__ExceptionPtrCopy(destination, source);
        }

        [System.Runtime.CompilerServices.SpecialName]
        unsafe public static void DestroyExceptionPtr(exception_ptr *value)
        {
            Module1.__ExceptionPtrDestroy(value);
        }
    }
}

#endregion
