/*
 * Builds a closed outline with one rounded end and one pointed end inside the bounds; Shape.aora
 * picks which end is rounded, and any other value adds no segments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class ArcEndedShape : ShapeRenderer7
	{
		internal ArcEndedShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float left = bounds.X;
			float top = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			GraphicsPath path = new GraphicsPath();
			switch (Shape.aora)
			{
			case 3:
			case 4:
				// Left half of an ellipse one third of the width wide, swept from the bottom (90°)
				// through the leftmost point to the top, so its ends meet the straight edges at
				// width/6.
				path.AddArc(left, top, width / 3f, height, 90f, 180f);
				path.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
				path.AddLine(left + 5f * width / 6f, top, left + width, top + height / 2f);
				path.AddLine(left + width, top + height / 2f, left + 5f * width / 6f, top + height);
				path.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
				break;
			case 1:
			case 2:
				// Mirror case: the right half-ellipse runs from top (270°) to bottom, and the
				// point sits at the left middle.
				path.AddArc(left + 2f * width / 3f, top, width / 3f, height, 270f, 180f);
				path.AddLine(left + 5f * width / 6f, top + height, left + width / 6f, top + height);
				path.AddLine(left + width / 6f, top + height, left, top + height / 2f);
				path.AddLine(left, top + height / 2f, left + width / 6f, top);
				path.AddLine(left + width / 6f, top, left + 5f * width / 6f, top);
				break;
			}
			path.CloseFigure();
			return path;
		}
	}
