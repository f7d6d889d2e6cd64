#region Using
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
#endregion
[assembly: AssemblyTitle("LanvoDex")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("LanvoDex")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en")]
[assembly: AssemblyVersion("4.4.9.2040")]
[assembly: AssemblyFileVersion("4.4.9.2040")]
