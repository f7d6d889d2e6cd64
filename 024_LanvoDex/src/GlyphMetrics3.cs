/*
 * Mutable value that groups one glyph's bounds, size, stride, pitch, raster code, ascent and
 * descent, bitmap matrix, placement, advance, line spacing, flags and checksum.
 */
using System;
using LanvoDex.Native;

internal struct GlyphMetrics3
{
    public MetafileBounds Origin;

    public int Width;

    public int Height;

    public int Stride;

    public int Pitch;

    public RASTER_CODE Code;

    public int Ascent;

    public int Descent;

    public NativeMatrix Bitmap;

    public int Left;

    public int Top;

    public int Advance;

    public int LineSpacing;

    public int Flags;

    public uint Checksum;

    public int Reserved1;

    public int Reserved2;
}
