using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("EVSATOR_Meeting_5_Lite_Conference")]
[assembly: AssemblyProduct("EVSATOR_Meeting_5_Lite_Conference")]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("V5Lite.Tests")]

// App reads this GUID for its single-instance mutex name ("vrms.V5Lite.{GUID}").
[assembly: Guid("5f0d6c1e-7a43-4b8e-9c21-3d4e8a6b2f70")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
