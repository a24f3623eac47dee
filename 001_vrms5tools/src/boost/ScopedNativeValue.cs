/*
 * An 8-byte native struct layout whose Release method hands a pointer to such a value on to
 * Module1.vo.
 */
using System.Runtime.InteropServices;
using vrms5tools;

namespace boost
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ScopedNativeValue
    {
        // Methods
        [System.Runtime.CompilerServices.SpecialName]
        unsafe public static void Release(ScopedNativeValue *value)
        {
            Module1.vo(value);
        }
    }
}
