/*
 * Holds private major and minor numbers, flag bits and a name that is marshaled as a wide string.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal struct VersionInfo
{
    private ushort major;
    private ushort minor;
    private uint flags;

    [MarshalAs(UnmanagedType.LPWStr)]
    private string name;
}
