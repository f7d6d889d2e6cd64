using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: Guid("33133ead-7cf4-40e9-873d-574f4a7e9f6e")]
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]
[assembly: AssemblyFileVersion("3.5.0.859")]
[assembly: AssemblyTitle("LanvoDex")]
[assembly: AssemblyDescription("LanvoDex for .NET")]
[assembly: AssemblyProduct("LanvoDex")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCompany("cydenor Inc.")]
[assembly: AssemblyVersion("3.5.123.6040")]
