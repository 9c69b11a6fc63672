using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("qualelia.Tests")]
