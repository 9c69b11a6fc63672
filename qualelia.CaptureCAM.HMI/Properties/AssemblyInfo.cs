using System.Reflection;
using System.Runtime.CompilerServices;

// The support tool's ScreenCamCollector takes HMIs from version 4.1.1 on.
[assembly: AssemblyVersion("4.1.1.0")]
[assembly: InternalsVisibleTo("qualelia.Tests")]
