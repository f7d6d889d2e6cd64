/*
 * Holds the settings of a path gradient brush: the path geometry, a focus point, per-point
 * colours, an anchor colour and a centre point, each read and written through paired methods. The
 * constructor stores the path and focus and sets the wrap mode to Clamp; the colours and centre
 * keep their default values until set.
 */
using System.Runtime.CompilerServices;

internal class PathGradientBrush2 : BrushBase {
	private PathGeometry2 target;

	private System.Drawing.PointF focus;

	private ArgbColor[] points;

	private ArgbColor anchor;

	private System.Drawing.PointF center;

	public PathGradientBrush2(PathGeometry2 path, System.Drawing.PointF focusPoint)
		: base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
	{
		Target(path);
		Focus(focusPoint);
		SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
	}

	[SpecialName]
	public PathGeometry2 Target()
	{
		return target;
	}

	[SpecialName]
	public void Target(PathGeometry2 value)
	{
		target = value;
	}

	[SpecialName]
	public System.Drawing.PointF Focus()
	{
		return focus;
	}

	[SpecialName]
	public void Focus(System.Drawing.PointF value)
	{
		focus = value;
	}

	[SpecialName]
	public ArgbColor[] Points()
	{
		return points;
	}

	[SpecialName]
	public void Points(ArgbColor[] value)
	{
		points = value;
	}

	[SpecialName]
	public ArgbColor Anchor()
	{
		return anchor;
	}

	[SpecialName]
	public void Anchor(ArgbColor value)
	{
		anchor = value;
	}

	[SpecialName]
	public System.Drawing.PointF Center()
	{
		return center;
	}

	[SpecialName]
	public void Center(System.Drawing.PointF value)
	{
		center = value;
	}
}
