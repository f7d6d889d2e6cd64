/*
 * Value struct grouping a version, name strings, unsigned values, four unsigned pairs, a native
 * handle and text.
 */
using System;

/// <summary>
/// Not CLS-compliant because its public fields use unsigned types.
/// </summary>
[CLSCompliant(false)]
internal struct FontMetricsRecord
{
    public uint Version;
    public string Name;
    public string FamilyName;
    public uint Value1;
    public uint Value2;
    public uint Value3;
    public uint Value4;
    public uint Value5;
    public UIntPair Range1;
    public UIntPair Range2;
    public UIntPair Range3;
    public UIntPair Range4;
    public IntPtr Handle;
    public uint Value6;
    public string Text;
    public uint Value7;
}
