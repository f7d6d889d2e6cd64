/*
 * Draws an outline with curled ends as five separate GDI+ paths on the Canvas, then the shape's
 * label. DrawShape reads the shape bounds once and builds a fill brush from a plain rectangle of
 * those bounds. It asks CreatePartPath for parts 0 to 4, fills them unless the fill is empty,
 * strokes them unless the line is empty, and releases what it created before drawing the label.
 * CreatePartPath sizes the curls from the shorter side and picks one of four mirrored layouts from
 * FlipMode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Adds no fields; Shape, Canvas and DrawLabel are reached through the ShapeRenderer7 base.
/// </summary>
internal class RoundedRectangleRenderer2 : ShapeRenderer7
	{
	/// <summary>
	/// All four arguments go straight to the base constructor.
	/// </summary>
	internal RoundedRectangleRenderer2(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 style):base(canvas,  offsetX,  offsetY,  style)
		{
		}

	internal override  void DrawShape()
		{
		float left = Shape.GetLeft();
		float top = Shape.GetTop();
		float width = Shape.GetWidth();
		float height = Shape.GetHeight();
		// The brush is built against this whole-bounds rectangle rather than the part paths, so
		// one brush with the same geometry paints all five parts.
		RectangleF bounds = new RectangleF(left, top, width, height);
		 GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), boundsPath);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		 // All parts share one curl size. Part 0 is the main body outline, part 1 the rolled band
		 // along one edge, part 2 a small closed curl and parts 3 and 4 the curl at the opposite
		 // corner.
		 GraphicsPath path0 = CreatePartPath(left, top, width, height, 0);
		 GraphicsPath path1 = CreatePartPath(left, top, width, height, 1);
		 GraphicsPath path2 = CreatePartPath(left, top, width, height, 2);
		 GraphicsPath path3 = CreatePartPath(left, top, width, height, 3);
		 GraphicsPath path4 = CreatePartPath(left, top, width, height, 4);
		// Fills run 0, 1, 3, 2, 4, while strokes below run 0 to 4. A later fill covers an earlier
		// one where they overlap, and every stroke comes after every fill, so no fill paints over
		// an outline.
		if (!Shape.GetFill().IsEmpty())
			{
			Canvas.FillPath(brush, path0);
			Canvas.FillPath(brush, path1);
			Canvas.FillPath(brush, path3);
			Canvas.FillPath(brush, path2);
			Canvas.FillPath(brush, path4);
			}
		if (!Shape.GetLine().IsEmpty())
			{
			Canvas.DrawPath(pen, path0);
			Canvas.DrawPath(pen, path1);
			Canvas.DrawPath(pen, path2);
			Canvas.DrawPath(pen, path3);
			Canvas.DrawPath(pen, path4);
			}
		// Paths, brush, pen and bounds path are created on each call and released here; nothing is
		// kept between draws.
		path0.Dispose();
		path1.Dispose();
		path2.Dispose();
		path3.Dispose();
		path4.Dispose();
		// TextureBrush and HatchBrush instances are left undisposed here; any other brush type is
		// disposed.
		if (!(brush is TextureBrush) && !(brush is HatchBrush))
			{
			brush.Dispose();
			}
		pen.Dispose();
		boundsPath.Dispose();
		// Drawn last, so the label sits over the filled and stroked parts.
		base.DrawLabel();
		}

	/// <summary>
	/// Returns a new path that the caller must dispose. A part index other than 0 to 3 takes the
	/// last branch of its layout, and a FlipMode outside 1 to 4 matches no case and returns an
	/// empty path, so nothing is filled or stroked.
	/// </summary>
	private  GraphicsPath CreatePartPath(float x, float y, float width, float height, int part)
		{
		 GraphicsPath path = new  GraphicsPath();
		// The curl diameter is the first adjustment value times the shorter side over 100000. An
		// adjustment of 50000 on a 200 by 100 shape gives 50. With no adjustments or an empty list
		// the default 13630 is used, giving 13.63 for the same shape.
		float adjust = 0;
		//get the custom adjust value
		if (Shape.Adjustments != null)
			{
			if (Shape.Adjustments.Values.Count > 0)
				{
				// This reads Shape.GetWidth and GetHeight, not the width and height parameters;
				// the two agree when called from DrawShape. A stored value that Convert.ToSingle
				// cannot convert throws here.
				adjust = (System.Convert.ToSingle(Shape.Adjustments.Values[0]) * (Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth()) / (100000));
				}
			else
				{
				adjust = (float)(13630f * (Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth()) / (100000));
				}
			}
		else
			{
			adjust = (float)(13630f * (Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth()) / (100000));
			}
		// size is the diameter of the large curl arcs; half of it is the diameter of the inner
		// curls and the offset where edges meet the arcs.
		float size = adjust;
		// Layout 1 puts the band along the top and the small curl at the bottom-left. Layout 2
		// mirrors it top to bottom, 3 mirrors it left to right and 4 mirrors it both ways.
		int orientation = Shape.FlipMode;
		switch (orientation)
			{
			case 1:
				if (part == 0)
					{
					// AddArc takes a bounding square and angles in degrees, clockwise on screen
					// from the x axis; a negative sweep runs the other way. Segments in one figure
					// are joined by straight lines.
					path.AddArc(x + size, y, size, size, 0, -180);
					path.AddLine(x + size, y + size / 2, x + size, y + height - size / 2);
					path.AddArc(x, y + height - size, size, size, 0, 90);
					// A new figure keeps the bottom edge from being joined to the end of the
					// corner arc. For fills, GDI+ treats each open figure as closed back to its
					// own start.
					path.StartFigure();
					path.AddLine(x + size / 2, y + height, x + width - ((float)1.5 * size), y + height);
					path.AddArc(x + width - (2 * size), y + height - size, size, size, 90, -90);
					path.AddLine(x + width - size, y + height - size / 2, x + width - size, y + size);
					path.AddArc(x + (float)(1.25 * size), y + size / 2, size / 2, size / 2, 90, 180);
					path.AddLine((float)(x + 1.5 * size), y + size / 2, x + 2 * size, y + size / 2);
					}
				else if (part == 1)
					{
					// The band is two figures: a half arc where the band meets the body, then its
					// lower edge, its rounded far end and its upper edge.
					path.AddArc(x + size, y, size, size, -90, 180);
					path.StartFigure();
					path.AddLine((float)(x + 1.5 * size), y + size, x + width - size / 2, y + size);
					path.AddArc(x + width - size, y, size, size, 90, -180);
					path.AddLine(x + width - size / 2, y, (float)(x + 1.5 * size), y);
					}
				else if (part == 2)
					{
					path.AddArc(x + size, y, size, size, 0, 90);
					path.AddArc(x + (float)(1.25 * size), y + size / 2, size / 2, size / 2, 90, 180);
					// CloseFigure joins the end of the inner curl back to the start of the first
					// arc, so part 2 fills as one closed curl.
					path.CloseFigure();
					}
				else if (part == 3)
					{
					// Part 3 draws a half-size half circle plus the square notch between it and
					// the body's edge. Part 4 draws the other half of that small circle and a
					// three-quarter large arc around the corner.
					path.AddArc(x + (float)(0.25 * size), y + height - size, size / 2, size / 2, -90, 180);
					path.StartFigure();
					path.AddLine(x + size / 2, y + height - size / 2, x + size, y + height - size / 2);
					path.AddLine(x + size, y + height - size / 2, x + size, y + height - size);
					path.AddLine(x + size, y + height - size, x + size / 2, y + height - size);
					}
				else
					{
					path.AddArc(x + 0.25f * size, y + height - size, size / 2, size / 2, 90, -180);
					path.StartFigure();
					path.AddArc(x, y + height - size, size, size, -90, -270);
					path.AddLine(x + size, y + height - size / 2, x + size / 2, y + height - size / 2);
					}
				break;
			// Layout 1 mirrored top to bottom: each y is reflected inside the bounds and arc
			// angles are mirrored to match.
			case 2:
				if (part == 0)
					{
					path.AddArc(x + size, y + height - size, size, size, 0, 180);
					path.AddLine(x + size, y + height - size / 2, x + size, y + size / 2);
					path.AddArc(x, y, size, size, 0, -90);
					path.StartFigure();
					path.AddLine(x + size / 2, y, x + width - ((float)1.5 * size), y);
					path.AddArc(x + width - (2 * size), y, size, size, 270, 90);
					path.AddLine(x + width - size, y + size / 2, x + width - size, y + height - size);
					path.AddArc(x + (float)(1.25 * size), y + height - size, size / 2, size / 2, 270, -180);
					path.AddLine((float)(x + 1.5 * size), y + height - size / 2, x + 2 * size, y + height - size / 2);
					}
				else if (part == 1)
					{
					path.AddArc(x + size, y + height - size, size, size, 270, 180);
					path.StartFigure();
					path.AddLine((float)(x + 1.5 * size), y + height, x + width - size / 2, y + height);
					path.AddArc(x + width - size, y + height - size, size, size, 90, -180);
					path.AddLine(x + width - size / 2, y + height - size, (float)(x + 1.5 * size), y + height - size);
					}
				else if (part == 2)
					{
					path.AddArc(x + size, y + height - size, size, size, 0, -90);
					path.AddArc(x + (float)(1.25 * size), y + height - size, size / 2, size / 2, 270, -180);
					path.CloseFigure();
					}
				else if (part == 3)
					{
					path.AddArc(x + (float)(0.25 * size), y + size / 2, size / 2, size / 2, 270, 180);
					path.StartFigure();
					path.AddLine(x + size / 2, y + size, x + size, y + size);
					path.AddLine(x + size, y + size, x + size, y + size / 2);
					path.AddLine(x + size, y + size / 2, x + size / 2, y + size / 2);
					}
				else
					{
					path.AddArc(x + 0.25f * size, y + size / 2, size / 2, size / 2, 270, 180);
					path.StartFigure();
					path.AddArc(x, y, size, size, 90, 270);
					path.AddLine(x + size, y + size / 2, x + size / 2, y + size / 2);
					}
				break;
			// Layout 1 mirrored left to right: each x is measured back from x + width.
			case 3:
				if (part == 0)
					{
					path.AddArc(x + width - (2 * size), y, size, size, 180, 180);
					path.AddLine(x + width - size, y + size / 2, x + width - size, y + height - size / 2);
					path.AddArc(x + width - size, y + height - size, size, size, 180, -90);
					path.StartFigure();
					path.AddLine(x + width - size / 2, y + height, x + (float)(1.5 * size), y + height);
					path.AddArc(x + size, y + height - size, size, size, 90, 90);
					path.AddLine(x + size, y + height - size / 2, x + size, y + size);
					path.AddArc(x + width - (float)(1.75 * size), y + size / 2, size / 2, size / 2, 90, -180);
					path.AddLine(x + width - (float)1.5 * size, y + size / 2, x + width - 2 * size, y + size / 2);
					}
				else if (part == 1)
					{
					// Here the band's edges and rounded far end come before the separate half arc,
					// the reverse of the order in layout 1.
					path.AddLine(x + width - (float)1.5 * size, y, x + size / 2, y);
					path.AddArc(x, y, size, size, 270, -180);
					path.AddLine(x + size / 2, y + size, x + width - (float)1.5 * size, y + size);
					path.StartFigure();
					path.AddArc(x + width - 2 * size, y, size, size, 90, 180);
					}
				else if (part == 2)
					{
					path.AddArc(x + width - 2 * size, y, size, size, 180, -90);
					path.AddArc(x + width - (float)(1.75 * size), y + size / 2, size / 2, size / 2, 90, -180);
					path.CloseFigure();
					}
				else if (part == 3)
					{
					path.AddArc(x + width - (float)(0.75 * size), y + height - size, size / 2, size / 2, 90, 180);
					path.StartFigure();
					path.AddLine(x + width - size / 2, y + height - size, x + width - size, y + height - size);
					path.AddLine(x + width - size, y + height - size / 2, x + width - size / 2, y + height - size / 2);
					}
				else
					{
					path.AddArc(x + width - 0.75f * size, y + height - size, size / 2, size / 2, 90, 180);
					path.AddArc(x + width - size, y + height - size, size, size, 270, 270);
					path.StartFigure();
					path.AddLine(x + width - size, y + height - size / 2, x + width - size / 2, y + height - size / 2);
					}
				break;
			// Layout 1 mirrored both ways, combining the reflections of layouts 2 and 3.
			case 4:
				if (part == 0)
					{
					path.AddArc(x + width - 2 * size, y + height - size, size, size, 180, -180);
					path.AddLine(x + width - size, y + height - size / 2, x + width - size, y + size / 2);
					path.AddArc(x + width - size, y, size, size, 180, 90);
					path.StartFigure();
					path.AddLine(x + width - size / 2, y, x + (float)(1.5 * size), y);
					path.AddArc(x + size, y, size, size, 270, -90);
					path.AddLine(x + size, y + size / 2, x + size, y + height - size);
					path.AddLine(x + size, y + height - size, x + width - (float)(1.5 * size), y + height - size);
					path.AddArc(x + width - (float)(1.75 * size), y + height - size, size / 2, size / 2, 270, 180);
					path.AddLine(x + width - (float)(1.5 * size), y + height - size / 2, x + width - 2 * size, y + height - size / 2);
					}
				else if (part == 1)
					{
					path.AddLine(x + width - (float)(1.5 * size), y + height - size, x + size / 2, y + height - size);
					path.AddArc(x, y + height - size, size, size, 270, -180);
					path.AddLine(x + size / 2, y + height, x + width - (float)(1.5 * size), y + height);
					path.StartFigure();
					path.AddArc(x + width - 2 * size, y + height - size, size, size, 90, 180);
					}
				else if (part == 2)
					{
					path.AddArc(x + width - 2 * size, y + height - size, size, size, 270, -90);
					path.AddArc(x + width - (float)(1.75 * size), y + height - size, size / 2, size / 2, 90, -180);
					path.CloseFigure();
					}
				else if (part == 3)
					{
					path.AddArc(x + width - (float)(0.75 * size), y + size / 2, size / 2, size / 2, 270, -180);
					path.StartFigure();
					path.AddLine(x + width - size / 2, y + size, x + width - size, y + size);
					path.AddLine(x + width - size, y + size, x + width - size, y + size / 2);
					path.AddLine(x + width - size, y + size / 2, x + width - size / 2, y + size / 2);
					}
				else
					{
					path.AddArc(x + width - 0.75f * size, y + size / 2, size / 2, size / 2, 270, -180);
					path.AddArc(x + width - size, y, size, size, 90, -270);
					path.AddLine(x + width - size, y + size / 2, x + width - size / 2, y + size / 2);
					path.StartFigure();
					}
				break;
			}
		// DrawShape disposes the returned path after filling and stroking it.
		return path;
		}
		}
