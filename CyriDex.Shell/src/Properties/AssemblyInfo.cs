using System.Reflection;

// The file version is the one that AssemblyRevision.cs is generated to stamp; the updater compares it.
[assembly: AssemblyFileVersion(AssemblyRevision.FullVersion)]
