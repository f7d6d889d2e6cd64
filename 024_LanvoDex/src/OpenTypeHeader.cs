/*
 * Holds a version, first and last codes, a code offset, a subheader offset, a block size and a
 * string code.
 */
using System;

internal struct OpenTypeHeader
{
    public ushort Version;
    public ushort firstCode;
    public ushort lastCode;
    public ushort codeOffset;
    public ushort subheaderOffset;
    public ushort blockSize;
    public string nonMaskingCharCode;
}
