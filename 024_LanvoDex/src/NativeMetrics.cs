/*
 * Starts with a BoundingBox header followed by int and uint fields. Default sequential layout
 * keeps these fields in their declared order.
 */
using System;



internal struct NativeMetrics
{
    public BoundingBox Header;

    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public int Count;

    public int Index;

    public int Stride;

    public int Offset;

    public int Length;

    public uint Flags;

    public int Mode;

    public uint Mask;

    public int Status;

    public int Reserved;
}
