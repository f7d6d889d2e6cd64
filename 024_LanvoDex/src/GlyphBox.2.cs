/*
 * Holds a box as a double origin and size; Empty and the two-argument constructor both give zero
 * width and height.
 */
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;
#pragma warning disable
internal struct GlyphBox
{
	public static GlyphBox Empty=new GlyphBox(0, 0);
	public double X;
	public double Y;
	public double Width;
	public double Height;
	public GlyphBox(double xx, double yy)
	{
		X = xx;
		Y = yy;
		Height = 0;
		Width = 0;
	}
	public GlyphBox(double xx, double yy, double cx, double cy)
	{
		X = xx;
		Y = yy;
		Height = cy;
		Width = cx;
	}
}
