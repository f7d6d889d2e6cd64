/*
 * Builds a path gradient brush for a chart element. The shade type picks a shape, circle or
 * rectangle path. An optional transform maps the element's bounds onto the render rectangle. The
 * focus point is the centre of the fill rectangle's bounds. The fill rectangle is created on first
 * access, and each copy carries the shade type and the result of the fill rectangle's own Clone.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathGradientFill : IFillRenderer
{
	private FillRectangle fillRectangle;

	private DmlPathShadeType pathShadeType;

	/// <summary>
	/// Creates the fill rectangle on first use, so later calls return the same instance.
	/// </summary>
	public FillRectangle Clone()
	{
		if (fillRectangle == null)
		{
			fillRectangle = new FillRectangle();
		}
		return fillRectangle;
	}

	public void SetOutline(FillRectangle A_0)
	{
		fillRectangle = A_0;
	}

	public DmlPathShadeType IsVisible()
	{
		return pathShadeType;
	}

	public void SetPathShadeType(DmlPathShadeType A_0)
	{
		pathShadeType = A_0;
	}

	public IFillRenderer Clone7()
	{
		PathGradientFill copy = new PathGradientFill();
		copy.SetPathShadeType(IsVisible());
		copy.SetOutline(Clone().Clone());
		return copy;
	}

	IFillRenderer IFillRenderer.Clone()
	{
		return Clone7();
	}

	/// <summary>
	/// When A_2 is true, the brush also gets the transform that LabelPositionFactory builds from
	/// the element and the focus point.
	/// </summary>
	public GradientBrush Render(RectangleF A_0, ChartElement A_1, bool A_2)
	{
		PointF puntDst = GetFocusPoint(A_1.Bounds());
		PsPath lím = BuildPath(A_1, A_0);
		PathGradientBrush2 brush = new PathGradientBrush2(lím, puntDst);
		if (A_2)
		{
			((PsWrappedBrush)brush).SetTransform(LabelPositionFactory.CreateOffsetAt(A_1, puntDst));
		}
		return brush;
	}

	public bool CanRender()
	{
		return true;
	}

	bool IFillRenderer.IsVisible()
	{
		return this.CanRender();
	}

	/// <summary>
	/// Maps A_0 onto A_1. For example, source (10,20,50,40) to target (0,0,100,80) moves corner
	/// (60,60) to (50,40), then scales it by 2 to (100,80).
	/// </summary>
	private TransformMatrix CreateRectTransform(RectangleF A_0, RectangleF A_1)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(0f - A_0.X, 0f - A_0.Y, MatrixOrder.Append);
		matrix.Scale(A_1.Width / A_0.Width, A_1.Height / A_0.Height, MatrixOrder.Append);
		matrix.Translate(A_1.X, A_1.Y, MatrixOrder.Append);
		return matrix;
	}

	private PointF GetFocusPoint(RectangleF A_0)
	{
		RectangleF rectangleF = Clone().GetBounds(A_0);
		return new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
	}

	private PsPath BuildPath(ChartElement A_0, RectangleF A_1)
	{
		PsPath path;
		switch (IsVisible())
		{
		case DmlPathShadeType.Shape:
			path = CreateShapePath(A_0);
			break;
		case DmlPathShadeType.Circle:
			path = CreateCirclePath(A_0);
			break;
		case DmlPathShadeType.Rectangle:
			path = CreateRectanglePath(A_0);
			break;
		// Any shade type other than these three throws.
		default:
			throw new ArgumentOutOfRangeException();
		}
		this.ApplyTransform(A_0, path, A_1);
		return path;
	}

	private PsPath CreateRectanglePath(ChartElement A_0)
	{
		PsPath path = new PsPath();
		path.Add(PathFigure2.CreateRectanglePath(A_0.Bounds()));
		return path;
	}

	private PsPath CreateShapePath(ChartElement A_0)
	{
		if (A_0.Layout() == null)
		{
			return new PsPath();
		}
		return A_0.Layout().Copy();
	}

	private PsPath CreateCirclePath(ChartElement A_0)
	{
		PathFigure2 figure = new PathFigure2();
		RectangleF rectangleF = A_0.Bounds();
		PointF centro = new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
		// The radius is half the diagonal, so the circle passes through the corners of the bounds;
		// a 60x80 box gives radius 50 and a 100x100 circle.
		float num = (float)Math.Sqrt((rectangleF.Left - centro.X) * (rectangleF.Left - centro.X) + (rectangleF.Top - centro.Y) * (rectangleF.Top - centro.Y));
		RectangleF rect = new RectangleF(centro.X - num, centro.Y - num, num * 2f, num * 2f);
		figure.AddSegments(new EllipseArc(rect));
		PsPath path = new PsPath();
		path.Add(figure);
		return path;
	}

	private void ApplyTransform(ChartElement A_0, PsPath A_1, RectangleF A_2)
	{
		// Skipped when the shade type is the enum's zero value; otherwise the path receives a
		// matrix that maps the element bounds onto A_2.
		if (this.IsVisible() != 0)
		{
			TransformMatrix spr = this.CreateRectTransform(A_0.Bounds(), A_2);
			A_1.AssignOwner(spr);
		}
	}
}
