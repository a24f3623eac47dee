using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("V5LiteConnection")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ComVisible(false)]
// Consts.BaseAddress builds the pipe address from this GUID; both programs load this one assembly.
[assembly: Guid("0ba19853-76e1-4ead-9d76-7c30e2a0e89e")]
