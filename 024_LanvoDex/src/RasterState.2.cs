/*
 * Describes one raster operation: header, X, Y, width and height, raster code, source coordinates,
 * affine transform, mode, quality, stride, depth, format, background colour and scaled size.
 */
using System;
using System.Drawing;

internal struct RasterState
{
    public RectangleConverter Header;
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public LanvoDex.Native.RASTER_CODE RasterCode;
    public int SourceX;
    public int SourceY;
    public AffineMatrix Transform;
    public int Mode;
    public int Quality;
    public int Stride;
    public int Depth;
    public int Format;
    public UInt32 BackColor;
    public int ScaledWidth;
    public int ScaledHeight;
}
