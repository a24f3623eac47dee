/*
 * Releases the counter kept in the second 4-byte word of an 8-byte header, skipping the call when
 * that word is zero.
 */
using System.Runtime.InteropServices;

namespace boost
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct SharedBlockHeader
    {
        public static unsafe void ReleaseRefCount(SharedBlockHeader* header)
        {
            uint counter = (uint)(*(int*)((nint)header + 4));
            if (counter != 0u)
            {
                Module1.ReleaseRefCount(counter);
            }
        }
    }
}
