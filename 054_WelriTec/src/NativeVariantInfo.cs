/*
 * Sequential Unicode layout holding a name, a reserved value and a VARTYPE. The name is marshalled
 * as a pointer to a UTF-16 string.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NativeVariantInfo
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;

    public uint Reserved;

    public VARTYPE VarType;
}
