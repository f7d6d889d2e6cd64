/*
 * Pairs a wide-string name with a numeric id and a variant type. The sequential Unicode layout
 * keeps the field order native code expects.
 */
using Spire.CompoundFile.Doc.Native;
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode), CLSCompliant(false)]
internal struct ParamInfo
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    public uint Id;
    public VARTYPE VarType;
}
