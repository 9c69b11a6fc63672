using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("qualeliaCaptureCAMHMI")]
[assembly: AssemblyVersion("4.1.1.0")]
[assembly: AssemblyFileVersion("4.1.1.0")]
[assembly: InternalsVisibleTo("qualelia.Tests")]
