using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("EVSATOR_Meeting_5_Lite")]
[assembly: AssemblyProduct("EVSATOR_Meeting_5_Lite")]
[assembly: ComVisible(false)]

// Util.ApplicationGUID reads this GUID: single-instance mutex "vrms.V5Lite.{GUID}" and the PrimelyHelperServer pipe.
[assembly: Guid("3c7a2e94-58d1-4f6b-a0e3-9b2d61c4f815")]

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
