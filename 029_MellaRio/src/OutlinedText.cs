/*
 * Draws text as a glyph path. The string is turned into a GraphicsPath and stroked in the outline
 * colour with pens from width 1 up to OutlineWidth. It is then filled with a solid colour or a
 * caller-supplied brush, as chosen by the last SetOutline call. Measuring builds the same path and
 * adds an outline allowance converted to device units. The RectangleBounds helpers grow a
 * RectangleF just enough to contain a given point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinedText : TextEffectBase
{
	protected Color FillColor;

	protected Color OutlineColor;

	protected Int32 OutlineWidth;

	/// <summary>
	/// When false, the path is filled OutlineWidth times, once per stroke step. When true, it is
	/// filled a single time.
	/// </summary>
	protected Boolean FillOnce;

	/// <summary>
	/// Supplied by the caller and never disposed here, unlike the SolidBrush created for each solid
	/// fill.
	/// </summary>
	protected Brush FillBrush;

	/// <summary>
	/// Chooses between FillColor and FillBrush. Each SetOutline overload sets it, so the most
	/// recent call decides the fill.
	/// </summary>
	protected Boolean UseSolidFill;

	public OutlinedText()
	{
		this.OutlineWidth = 8;
		this.FillOnce = false;
		this.FillBrush = null;
		this.UseSolidFill = true;
	}

	public void SetOutline(Color fillColor, Color outlineColor, Int32 outlineWidth, Boolean fillOnce)
	{
		this.FillColor = fillColor;
		this.UseSolidFill = true;
		this.OutlineColor = outlineColor;
		this.OutlineWidth = outlineWidth;
		this.FillOnce = fillOnce;
	}

	public void SetOutline(Brush fillBrush, Color outlineColor, Int32 outlineWidth, Boolean fillOnce)
	{
		this.FillBrush = fillBrush;
		this.UseSolidFill = false;
		this.OutlineColor = outlineColor;
		this.OutlineWidth = outlineWidth;
		this.FillOnce = fillOnce;
	}

	public override Boolean DrawText(Canvas context, FontFamily family, FontStyle style, Int32 size, String text, Point origin, StringFormat format)
	{
		using (var graphicsPath = new GraphicsPath())
		{
			// The style enum is cast to the int bitmask AddString takes, and size is passed as the
			// em size.
			graphicsPath.AddString(text, family, (int)style, size, origin, format);
			this.DrawPath(context, graphicsPath);
		}
		// Always reports success, so any failure surfaces as an exception.
		return true;
	}

	public override Boolean DrawText(Canvas context, FontFamily family, FontStyle style, Int32 size, String text, Rectangle layout, StringFormat format)
	{
		using (var graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddString(text, family, (int)style, size, layout, format);
			this.DrawPath(context, graphicsPath);
		}
		return true;
	}

	private void DrawPath(Canvas context, GraphicsPath graphicsPath)
	{
		// Widths grow from 1 to OutlineWidth, so the widest stroke sets the visible outline; with
		// the default of 8 that is eight DrawPath calls. Round joins stop sharp glyph corners from
		// spiking.
		for (var i = 1; i <= this.OutlineWidth; i++)
		{
			using (var pen = new Pen(this.OutlineColor, i))
			{
				pen.LineJoin = LineJoin.Round;
				context.DrawPath(pen, graphicsPath);
			}
		}
		// The fill comes after the strokes so that it covers their inner half, because a pen is
		// centred on the path.
		if (this.FillOnce)
		{
			this.FillPath(context, graphicsPath);
		}
		else
		{
			// When OutlineWidth is zero or less, neither the strokes above nor this fill draw
			// anything.
			for (var j = 1; j <= this.OutlineWidth; j++)
			{
				this.FillPath(context, graphicsPath);
			}
		}
	}

	private void FillPath(Canvas context, GraphicsPath graphicsPath)
	{
		if (!this.UseSolidFill)
		{
			context.FillPath(this.FillBrush, graphicsPath);
		}
		else
		{
			using (var solidBrush = new SolidBrush(this.FillColor))
			{
				context.FillPath(solidBrush, graphicsPath);
			}
		}
	}

	public override Boolean MeasureText(Canvas context, FontFamily family, FontStyle style, Int32 size, String text, Point origin, StringFormat format, ref Single width, ref Single height)
	{
		using (var graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddString(text, family, (int)style, size, origin, format);
			// The width and height are seeded with the origin; GetPathMinOffset then updates them,
			// and a false result makes the measurement fail.
			width = origin.X;
			height = origin.Y;
			var single = 0f;
			var single2 = 0f;
			if (GraphicsPathHelper.GetPathMinOffset(context, graphicsPath, ref width, ref height))
			{
				// Only the first converted value is used, and it is added to both width and height
				// as the outline allowance.
				if (!GraphicsPathHelper.ConvertToDeviceUnits(context, this.OutlineWidth, 0f, ref single, ref single2))
				{
					return false;
				}
				width = width + single;
				height = height + single;
				return true;
			}
			return false;
		}
	}

	public override Boolean MeasureText(Canvas context, FontFamily family, FontStyle style, Int32 size, String text, Rectangle layout, StringFormat format, ref Single width, ref Single height)
	{
		using (var graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddString(text, family, (int)style, size, layout, format);
			// This overload seeds width and height with the layout's size rather than a position.
			width = layout.Width;
			height = layout.Height;
			var single = 0f;
			var single2 = 0f;
			if (GraphicsPathHelper.GetPathMinOffset(context, graphicsPath, ref width, ref height))
			{
				if (!GraphicsPathHelper.ConvertToDeviceUnits(context, this.OutlineWidth, 0f, ref single, ref single2))
				{
					return false;
				}
				width = width + single;
				height = height + single;
				return true;
			}
			return false;
		}
	}
}

internal partial class RectangleBounds
{
	public static void Include(ref RectangleF rect, PointF point)
	{
		RectangleBounds.IncludeX(ref rect, point.X);
		RectangleBounds.IncludeY(ref rect, point.Y);
	}

	public static void IncludeX(ref RectangleF rect, Single x)
	{
		if (x < rect.X)
		{
			// Width must be computed before X moves, because Right is X + Width. Example: X 10 and
			// Width 5 (Right 15) with x = 4 give Width 11 and X 4, so Right stays 15.
			rect.Width = rect.Right - x;
			rect.X = x;
		}
		else if (x > rect.Right)
		{
			// A point beyond Right widens the rectangle only; a point inside it changes nothing.
			rect.Width = x - rect.X;
		}
	}

	public static void IncludeY(ref RectangleF rect, Single y)
	{
		if (y < rect.Y)
		{
			// As for X: Height is computed from the old Bottom before Y moves.
			rect.Height = rect.Bottom - y;
			rect.Y = y;
		}
		else if (y > rect.Bottom)
		{
			rect.Height = y - rect.Y;
		}
	}
}
