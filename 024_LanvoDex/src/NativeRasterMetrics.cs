/*
 * Holds a BoundingBox, four edge coordinates, a RASTER_CODE and a set of int metrics. A
 * TransformMatrix2 Size sits between Ascent and Descent, and default sequential layout keeps this
 * declared order when the struct is marshaled.
 */
using System;

using LanvoDex.Native;

using System.Drawing;


internal struct NativeRasterMetrics
{
    public BoundingBox Bounds;

    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public RASTER_CODE RasterCode;

    public int Advance;

    public int Ascent;

    public TransformMatrix2 Size;

    public int Descent;

    public int Baseline;

    public int Pitch;

    public int Offset;

    public int Stride;

    public uint Flags;

    public int Scale;

    public int Rotation;

    public int Spacing;

    public int Weight;

    public int Italic;

    public int Kerning;

    public uint Reserved;
}
