/*
 * Groups header values as scalar ushort fields plus five ushort arrays. Copying the struct copies
 * only the array references, so two copies share and modify the same arrays, and each array is
 * null until it is assigned.
 */
using System;
using LanvoDex.Native;

internal struct HeaderTable
{
    public ushort Version;

    public ushort Revision;

    public ushort Checksum;

    public ushort MagicNumber;

    public ushort Flags;

    public ushort UnitsPerEm;

    public ushort Created;

    public ushort[] Modified;

    public ushort XMin;

    public ushort[] YMin;

    public ushort[] XMax;

    public ushort[] YMax;

    public ushort[] MacStyle;
}
