using System.Reflection;

[assembly: AssemblyVersion("7.12.76.6241")]
