using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;

// AssemblyVersion consists of Major version, Minor version, Build number and 
// Revision number
[assembly: AssemblyVersion("3.9.180.14240")]
