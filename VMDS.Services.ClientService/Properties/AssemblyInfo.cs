using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("VMDS.Tests")]
