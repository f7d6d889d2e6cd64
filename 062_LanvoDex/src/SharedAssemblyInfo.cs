using System.Reflection;
using System.Runtime.InteropServices;

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

[assembly: AssemblyProduct("LanvoDex")]
[assembly: AssemblyTrademark("")]
[assembly: ComVisibleAttribute(false)]

[assembly: AssemblyVersion("3.5.123.6040")]
[assembly: AssemblyFileVersion("3.5.123.6040")]
