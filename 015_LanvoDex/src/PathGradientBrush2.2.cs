/*
 * Holds the settings of a path gradient brush: a boundary, a center point, optional point and
 * focus brushes, and an origin, each behind a getter and setter pair of the same name. The
 * constructor stores the boundary and center through their setters and sets the wrap mode to
 * Clamp. Points, focus and origin keep their default values until set.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;

class PathGradientBrush2 : Brush3
{
	private BitmapData2 boundary;

	private PointF center;

	private Brush2[] points;

	private Brush2 focus;

	private PointF origin;

	public PathGradientBrush2(BitmapData2 boundary, PointF center)
		: base(PsBrushType.PathGradient)
	{
		Boundary(boundary);
		Center(center);
		SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
	}

	[SpecialName]
	public BitmapData2 Boundary()
	{
		return boundary;
	}

	[SpecialName]
	public void Boundary(BitmapData2 value)
	{
		boundary = value;
	}

	[SpecialName]
	public PointF Center()
	{
		return center;
	}

	[SpecialName]
	public void Center(PointF value)
	{
		center = value;
	}

	[SpecialName]
	public Brush2[] Points()
	{
		return points;
	}

	[SpecialName]
	public void Points(Brush2[] value)
	{
		points = value;
	}

	[SpecialName]
	public Brush2 Focus()
	{
		return focus;
	}

	[SpecialName]
	public void Focus(Brush2 value)
	{
		focus = value;
	}

	[SpecialName]
	public PointF Origin()
	{
		return origin;
	}

	[SpecialName]
	public void Origin(PointF value)
	{
		origin = value;
	}
}
