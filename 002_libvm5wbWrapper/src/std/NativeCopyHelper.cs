/*
 * A static copy method that takes target and source pointers and leaves both unchanged.
 */
namespace std
{
    internal struct NativeCopyHelper
    {
        public static unsafe void CopyFrom(NativeCopyHelper* target, NativeCopyHelper* source)
        {
        }
    }
}
