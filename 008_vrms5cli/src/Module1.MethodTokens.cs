/*
 * Turns a value passed as a function-pointer type into an integer metadata token, resolves it in
 * the module from gds, and returns the method's native entry point.
 */
using System;
using std;
using boost;

internal unsafe partial class Module1
{

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static delegate*<void*> gdt(delegate*<void*> methodToken)
    {
        System.ModuleHandle moduleHandle = gds();
        var funcPtr = moduleHandle.ResolveMethodHandle((int)methodToken).GetFunctionPointer();
        return (delegate*<void*>)funcPtr.ToPointer();
    }
}
