/*
 * Groups origin, size, scale and rotation values with flags and a 64-bit offset.
 */
using System;

internal struct PageRecord2
{
    public OriginPoint Header;

    public SizeValue Body;

    public ScaleValue Footer;

    public RotationValue Annotations;

    public int Flags;

    public long Offset;
}
