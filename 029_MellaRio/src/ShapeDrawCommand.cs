/*
 * Holds a path with the brush and pen used to draw it and a flag for whether it is filled; GetPath
 * returns the stored path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed class ShapeDrawCommand
{
	internal GraphicsPath Path;

	internal Brush Brush;

	internal Pen Pen;

	internal bool Filled;

	internal ShapeDrawCommand(GraphicsPath path, Brush brush, Pen pen, bool filled)
	{
		Path = path;
		Brush = brush;
		Pen = pen;
		Filled = filled;
	}

	public GraphicsPath GetPath()
	{
		return Path;
	}
}
