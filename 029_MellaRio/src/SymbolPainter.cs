/*
 * Draws one chart marker symbol centered on a point, filling its outline through a BrushFactory
 * and tracing it with a LineFormat, both built in Initialize from the same PagePreview. Marker
 * size is kept in device units, converted from points using the preview canvas scale. GetShape is
 * the single gate for everything else: when it reports None, HasShape is false and DrawShape draws
 * nothing. ApplyShape and UpdateSize change state only while the shape is Automatic.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class SymbolPainter : IStreamReader
{
	private PagePreview preview;

	private BrushFactory canvas;

	private LineFormat stroke;

	private int size;

	private ImageFormat2 shape;

	private object owner;

	private bool disposed;

	private TextAlign align = TextAlign.Default;

	internal SymbolPainter(PagePreview A_0, object A_1)
	{
		preview = A_0;
		owner = A_1;
		Initialize();
	}

	private void Initialize()
	{
		// Default scale when the preview has no canvas.
		float num = 96f;
		canvas = new BrushFactory(preview, owner, AreaKind.Marker);
		stroke = new LineFormat(preview, BrushStyle.Marker);
		Canvas item = preview.Canvas;
		if (item != null)
		{
			num = item.PageScale();
		}
		// Converts 7 points to device units at num units per inch (72 points per inch); with the
		// default 96 this is 7 * 96 / 72 = 9.33 before RoundToInt.
		size = RenderHelpers.RoundToInt(7f * num / 72f);
	}

	internal BrushFactory GetCanvas()
	{
		return canvas;
	}

	public BrushHost GetCanvasView()
	{
		return canvas;
	}

	internal LineFormat GetStroke()
	{
		return stroke;
	}

	public BorderWriter Layout()
	{
		return stroke;
	}

	public int Scale()
	{
		return size;
	}

	public void SetSize(int A_0)
	{
		size = A_0;
	}

	/// <summary>
	/// An align of TextAlign.None hides the marker whatever shape is stored.
	/// </summary>
	public ImageFormat2 GetShape()
	{
		if (align == TextAlign.None)
		{
			return ImageFormat2.None;
		}
		return shape;
	}

	public void SetShape(ImageFormat2 A_0)
	{
		shape = A_0;
	}

	internal bool HasShape()
	{
		if (GetShape() == ImageFormat2.None)
		{
			return false;
		}
		return true;
	}

	internal bool IsSameAs(SymbolPainter A_0)
	{
		if (HasShape() != A_0.HasShape())
		{
			return true;
		}
		if (!HasShape())
		{
			return true;
		}
		if (GetShape() != A_0.GetShape())
		{
			return false;
		}
		if (!GetCanvas().HasSameFill(A_0.GetCanvas()))
		{
			return false;
		}
		if (!GetStroke().IsSameAs(A_0.GetStroke()))
		{
			return false;
		}
		if (GetShape() != A_0.GetShape())
		{
			return false;
		}
		return Scale() == A_0.Scale();
	}

	/// <summary>
	/// Only an Automatic shape is replaced; an explicitly chosen shape is kept.
	/// </summary>
	internal void ApplyShape(ImageFormat2 A_0)
	{
		if (GetShape() == ImageFormat2.Automatic)
		{
			SetShape(A_0);
		}
	}

	/// <summary>
	/// Recomputes size from A_0 points with the same points-to-device formula as Initialize, but
	/// only while the shape is Automatic.
	/// </summary>
	internal void UpdateSize(int A_0)
	{
		if (GetShape() != ImageFormat2.Automatic)
		{
			return;
		}
		float num = 96f;
		Canvas item = preview.Canvas;
		if (item != null)
		{
			num = item.PageScale();
		}
		size = RenderHelpers.RoundToInt(A_0 * num / 72f);
	}

	internal void DrawSymbol(float A_0, float A_1)
	{
		DrawShape(A_0, A_1, Scale());
	}

	/// <summary>
	/// A_0 and A_1 are the marker center and A_2 its full size. Most shapes occupy a box of side 2
	/// * num around the center; for size 10, num is 5, so the box runs from A_0 - 5 to A_0 + 5. The
	/// fill is drawn before the outline, so the stroke is painted over it.
	/// </summary>
	internal void DrawShape(float A_0, float A_1, float A_2)
	{
		if (GetShape() == ImageFormat2.None)
		{
			return;
		}
		float a = A_2;
		int num = RenderHelpers.RoundToInt(a / 2f);
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (GetShape())
		{
		// Fills the box, then draws both diagonals plus a vertical line through the center.
		case ImageFormat2.Star:
		{
			A_0 -= num;
			A_1 -= num;
			GetCanvas().FillArea(new RectangleF(A_0, A_1, num * 2f, num * 2f));
			stroke.DrawLine(A_0, A_1, A_0 + num * 2f, A_1 + num * 2f);
			stroke.DrawLine(A_0, A_1 + num * 2f, A_0 + num * 2f, A_1);
			stroke.DrawLine(A_0 + num, A_1, A_0 + num, A_1 + num * 2f);
			break;
		}
		case ImageFormat2.Plus:
		{
			A_0 -= num;
			A_1 -= num;
			GetCanvas().FillArea(new RectangleF(A_0, A_1, num * 2f, num * 2f));
			stroke.DrawLine(A_0, A_1 + num, A_0 + num * 2f, A_1 + num);
			stroke.DrawLine(A_0 + num, A_1, A_0 + num, A_1 + num * 2f);
			break;
		}
		case ImageFormat2.Diamond:
		{
			PointF[] array = new PointF[4];
			array[0].X = A_0 - num;
			array[0].Y = A_1;
			array[1].X = A_0;
			array[1].Y = A_1 - num;
			array[2].X = A_0 + num;
			array[2].Y = A_1;
			array[3].X = A_0;
			array[3].Y = A_1 + num;
			graphicsPath.AddPolygon(array);
			GetCanvas().FillArea(graphicsPath);
			stroke.DrawPath(graphicsPath);
			break;
		}
		case ImageFormat2.Triangle:
		{
			PointF[] array = new PointF[3];
			array[0].X = A_0 - num;
			array[0].Y = A_1 + num;
			array[1].X = A_0;
			array[1].Y = A_1 - num;
			array[2].X = A_0 + num;
			array[2].Y = A_1 + num;
			graphicsPath.AddPolygon(array);
			GetCanvas().FillArea(graphicsPath);
			stroke.DrawPath(graphicsPath);
			break;
		}
		// A bar half the size wide and a quarter tall, with A_0 as its left edge rather than its
		// center. Only Y is centered.
		case ImageFormat2.Dash:
		{
			int num2 = RenderHelpers.RoundToInt(a / 2f);
			int num3 = RenderHelpers.RoundToInt(a / 4f);
			if (num3 >= 2)
			{
				A_1 -= num3 / 2;
			}
			else
			{
				// Here num3 is 0 or 1, so the integer num3 / 2 is 0 and this only rounds A_1 by
				// adding 0.5 and truncating.
				A_1 = (int)(A_1 - num3 / 2 + 0.5);
			}
			GetCanvas().FillArea(new RectangleF(A_0, A_1, num2, num3));
			stroke.DrawRectangle(new RectangleF(A_0, A_1, num2, num3));
			break;
		}
		// A bar the full size wide and a quarter tall, centered on both axes; for size 12 it is 12
		// by 3 and starts at A_0 - 6, A_1 - 1.
		case ImageFormat2.LongDash:
		{
			int num2 = RenderHelpers.RoundToInt(a);
			int num3 = RenderHelpers.RoundToInt(a / 4f);
			A_0 -= num2 / 2;
			A_1 -= num3 / 2;
			GetCanvas().FillArea(new RectangleF(A_0, A_1, num2, num3));
			stroke.DrawRectangle(new RectangleF(A_0, A_1, num2, num3));
			break;
		}
		case ImageFormat2.Cross:
			A_0 -= num;
			A_1 -= num;
			GetCanvas().FillArea(new RectangleF(A_0, A_1, num * 2f, num * 2f));
			stroke.DrawLine(new PointF(A_0, A_1), new PointF(A_0 + num * 2f, A_1 + num * 2f));
			stroke.DrawLine(new PointF(A_0, A_1 + num * 2f), new PointF(A_0 + num * 2f, A_1));
			break;
		case ImageFormat2.Circle:
		{
			A_0 -= num;
			A_1 -= num;
			graphicsPath.AddEllipse(A_0, A_1, num * 2f, num * 2f);
			GetCanvas().FillArea(graphicsPath);
			stroke.DrawPath(graphicsPath);
			break;
		}
		case ImageFormat2.Square:
		{
			A_0 -= num;
			A_1 -= num;
			graphicsPath.AddRectangle(new RectangleF(A_0, A_1, 2f * num, 2f * num));
			GetCanvas().FillArea(graphicsPath);
			stroke.DrawPath(graphicsPath);
			break;
		}
		}
	}

	~SymbolPainter()
	{
		DisposeResources(false);
	}

	public void Dispose()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only canvas is disposed here; stroke is left alone, and the finalizer path touches neither.
	/// </summary>
	protected virtual void DisposeResources(bool A_0)
	{
		if (!disposed)
		{
			if (A_0 && canvas != null)
			{
				canvas.Dispose();
			}
			disposed = true;
		}
	}
}
