/*
 * Visitor that hands the colour range to image overlays and, on path geometries, swaps solid
 * brushes whose colour lies in the range for a new ArgbPos16777215 solid brush.
 */
using System.Drawing;

internal class ScopedNodeRewriter : ElementVisitor
{
	private readonly ColorRange range;

	public ScopedNodeRewriter(ColorRange range)
	{
		this.range = range;
	}

	internal override void Visit(PngImage image)
	{
		image.Overlay.Handler = range;
	}

	internal override void Visit(PathGeometry2 path)
	{
		if (path.Matrix() != null)
		{
			path.Matrix(Filter(path.Matrix()));
		}
		if (path.Style() != null)
		{
			path.Style(Filter(path.Style()));
		}
	}

	private PenSettings Filter(PenSettings pen)
	{
		// Edits the Clone() result and sets it back on the path, leaving the original pen object
		// untouched.
		PenSettings penCopy = pen.Clone();
		penCopy.Brush = Filter(pen.Brush);
		return penCopy;
	}

	private PsBrush Filter(PsBrush brush)
	{
		if (brush.BrushType() == LanvoDex.General.Paper.Drawing.PsBrushType.Solid)
		{
			SolidPaintBrush solidBrush = (SolidPaintBrush)brush;
			if (range.Contains(solidBrush.Pattern()))
			{
				return new SolidPaintBrush(ArgbColor.ArgbPos16777215);
			}
			return solidBrush;
		}
		// Non-solid brushes are passed through unchanged.
		return brush;
	}
}
