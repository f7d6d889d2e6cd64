/*
 * Models a line through a point, with the direction components acting as the line's normal, and
 * turns it into a closed GDI+ path on a canvas for a page. Draw records the line's two page-edge
 * endpoints in Points, then traces the line plus two bounding edges; when fill is set, it appends
 * the path and a solid brush to the render context's command list.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;

internal class ClippedLine
{
	protected const float Tolerance = 0.001f;

	protected float Width;

	protected float Height;

	protected float PointX;

	protected float PointY;

	protected float DirectionX;

	protected float DirectionY;

	protected Color Color;

	protected DrawParameters canvas = RenderFactory.CreateCanvasElement(LayerType.GDIPlus);

	public PointF[] Points = new PointF[2];

	[System.Runtime.CompilerServices.SpecialName]
	public DrawParameters GetCanvas()
	{
		return canvas;
	}

	/// <summary>
	/// Returns -(x*dx + y*dy), the constant term c of the line dx*X + dy*Y + c = 0 through (x, y).
	/// </summary>
	protected float NegativeDot(float x, float y, float dx, float dy)
	{
		return -(y * dy + x * dx);
	}

	public ClippedLine(float width, float height, float pointX, float pointY, float directionX, float directionY, Color color)
	{
		Width = width;
		Height = height;
		PointX = pointX;
		PointY = pointY;
		// Components under 0.001 are snapped to zero, so Draw treats near-axis normals as exact
		// vertical or horizontal lines.
		if (Math.Abs(directionX) < 0.001f)
		{
			DirectionX = 0f;
		}
		else
		{
			DirectionX = directionX;
		}
		if (Math.Abs(directionY) < 0.001f)
		{
			DirectionY = 0f;
		}
		else
		{
			DirectionY = directionY;
		}
		Color = color;
	}

	public virtual void Draw(RenderContext context, float pageWidth, float pageHeight, bool fill)
	{
		// A zero Y component gives a vertical line at PointX. This branch is checked first, so it
		// also wins when both components are zero.
		if (DirectionY == 0f)
		{
			Points[0] = new PointF(PointX, 0f);
			Points[1] = new PointF(PointX, pageHeight);
			canvas.MoveTo(PointX, 0f);
			canvas.LineTo(PointX, pageHeight);
			canvas.LineTo(Width, pageHeight);
			canvas.LineTo(Width, 0f);
		}
		else if (DirectionX == 0f)
		{
			Points[0] = new PointF(0f, PointY);
			Points[1] = new PointF(pageWidth, PointY);
			canvas.MoveTo(0f, PointY);
			canvas.LineTo(pageWidth, PointY);
			canvas.LineTo(pageWidth, Height);
			canvas.LineTo(0f, Height);
		}
		else
		{
			float num = NegativeDot(PointX, PointY, DirectionX, DirectionY);
			// These are the line's Y values at X=0 and X=pageWidth. For the point (10,20) with
			// direction (1,1), c is -30, so num2 is 30 and, at pageWidth 100, num3 is -70.
			float num2 = (0f - num) / DirectionY;
			float num3 = (0f - (num + pageWidth * DirectionX)) / DirectionY;
			// The recorded endpoints are rounded, but the path uses the unrounded values.
			Points[0] = new PointF(0f, (float)Math.Round(num2));
			Points[1] = new PointF(pageWidth, (float)Math.Round(num3));
			// The line is shifted one unit up when Height is nonzero and one unit down when it is
			// zero, before the path is closed along Height.
			if (Height != 0f)
			{
				canvas.MoveTo(0f, num2 - 1f);
				canvas.LineTo(pageWidth, num3 - 1f);
				canvas.LineTo(pageWidth, Height);
				canvas.LineTo(0f, Height);
			}
			else
			{
				canvas.MoveTo(0f, num2 + 1f);
				canvas.LineTo(pageWidth, num3 + 1f);
				canvas.LineTo(pageWidth, Height);
				canvas.LineTo(0f, Height);
			}
		}
		if (fill)
		{
			Brush value = new SolidBrush(Color);
			context.Commands.Add(canvas.GetPath());
			context.Commands.Add(value);
		}
	}
}
