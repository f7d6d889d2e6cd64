/*
 * Builds vector geometry on a GDI+ GraphicsPath around a current point that each segment starts
 * from and then moves to its end. An empty flag, carried through Clone and Append, records whether
 * geometry was drawn. Multiply transforms the path and the current point together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

using FillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;

internal class GdiGraphicsContext : IGraphicsContext
{
	private GraphicsPath path;

	/// <summary>
	/// MiterLimit and PenWidth return this point's X and Y, so segment methods pass it as their
	/// start point.
	/// </summary>
	private PointF currentPoint;

	private bool empty = true;

	public GdiGraphicsContext()
	{
		path = new GraphicsPath();
	}

	public GdiGraphicsContext(float x, float y)
		: this()
	{
		currentPoint = new PointF(x, y);
	}

	private GdiGraphicsContext(GraphicsPath sourcePath, float x, float y)
	{
		path = sourcePath;
		currentPoint = new PointF(x, y);
	}

	public object GetNativeObject()
	{
		return path;
	}

	public void SetNativeObject(object value)
	{
		path = (GraphicsPath)value;
	}

	public void Multiply(IGraphicsState state)
	{
		if (state == null)
		{
			return;
		}
		// Transforms the existing path, then maps the current point through the same state, so the
		// next segment joins the transformed geometry.
		path.Transform((System.Drawing.Drawing2D.Matrix)state.GetNativeObject());
		float x = currentPoint.X;
		float y = currentPoint.Y;
		state.MapPoint(x, y, out x, out y);
		currentPoint.X = x;
		currentPoint.Y = y;
	}

	public void CloseFigure()
	{
		path.CloseAllFigures();
	}

	public IGraphicsContext Clone()
	{
		GdiGraphicsContext context = new GdiGraphicsContext((GraphicsPath)path.Clone(), MiterLimit(), PenWidth());
		context.empty = empty;
		return context;
	}

	public void ApplyMatrix(float x1, float y1, float x2, float y2, float x3, float y3)
	{
		path.AddBezier(MiterLimit(), PenWidth(), x1, y1, x2, y2, x3, y3);
		currentPoint.X = x3;
		currentPoint.Y = y3;
		empty = false;
	}

	public void AddRectangle(float x2, float y2, float x3, float y3)
	{
		ApplyMatrix(MiterLimit(), PenWidth(), x2, y2, x3, y3);
	}

	public void QuadTo(float x1, float y1, float x2, float y2)
	{
		// Passes x2,y2 as both the second control point and the end point of a cubic segment that
		// starts at the current point.
		ApplyMatrix(x1, y1, x2, y2, x2, y2);
	}

	public void AddArc(float x, float y, float width, float height)
	{
		if (path.PointCount == 0)
		{
			empty = true;
		}
		// Draws from the current point to the top-right corner, then down and across. For example,
		// current (2,3) with x=0, y=0, width=10, height=5 gives (2,3)->(10,0)->(10,5)->(0,5),
		// leaving the current point at (0,5).
		path.AddLine(MiterLimit(), PenWidth(), x + width, y);
		path.AddLine(x + width, y, x + width, y + height);
		path.AddLine(x + width, y + height, x, y + height);
		currentPoint.X = x;
		currentPoint.Y = y + height;
	}

	public void Translate(float x, float y)
	{
		currentPoint.X = x;
		currentPoint.Y = y;
	}

	public void MoveTo(float x, float y)
	{
		path.AddLine(MiterLimit(), PenWidth(), x, y);
		currentPoint.X = x;
		currentPoint.Y = y;
		empty = false;
	}

	public void Append(IGraphicsContext other)
	{
		if (path.PointCount != 0)
		{
			// When this path already has points, the result stays empty only if both are empty; on
			// a path with no points, the other's flag is taken as is.
			empty &= other.IsEmpty();
		}
		else
		{
			empty = other.IsEmpty();
		}
		GraphicsPath graphicsPath = (GraphicsPath)other.GetNativeObject();
		if (graphicsPath.PointCount > 0)
		{
			// Adds the other path's figures without connecting them to this path's last figure.
			path.AddPath(graphicsPath, false);
		}
	}

	public float PenWidth()
	{
		return currentPoint.Y;
	}

	public float MiterLimit()
	{
		return currentPoint.X;
	}

	public FillMode FillRule()
	{
		switch (path.FillMode)
		{
		case System.Drawing.Drawing2D.FillMode.Alternate:
			return FillMode.Alternate;
		case System.Drawing.Drawing2D.FillMode.Winding:
			return FillMode.Winding;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	public void SetFillRule(FillMode value)
	{
		switch (value)
		{
		case FillMode.Alternate:
			path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
			break;
		case FillMode.Winding:
			path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
			break;
		default:
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
		}
	}

	public IFloatMetrics Matrix()
	{
		RectangleF bounds = path.GetBounds();
		return GlyphRunFactory.Create(bounds.X, bounds.Y, bounds.Width, bounds.Height, LayerType.GDIPlus);
	}

	public bool ContainsPoint(float x, float y)
	{
		return path.IsVisible(x, y);
	}

	public bool IsEmpty()
	{
		return empty;
	}

	public bool IsVisible()
	{
		return path.PointCount == 0;
	}
}
