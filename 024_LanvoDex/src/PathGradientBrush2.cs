/*
 * Holds the settings of a path gradient brush: the shape group it fills, a center point, an array
 * of focus colors, a single focus color and a focus point. The constructor tags the base as
 * PathGradient, sets surface and center through their setters and calls rcv with WrapMode.Clamp.
 * The focus values keep their defaults until set. Each accessor only reads or writes its field,
 * with no checks.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientBrush2 : BrushBase
{
	private AxisShapeGroup surface;
	private PointF center;
	private ColorValue2[] focusStops;
	private ColorValue2 focusStop;
	private PointF focusPoint;

	public PathGradientBrush2(AxisShapeGroup surface, PointF center) : base(PsBrushType.PathGradient)
	{
		this.SetSurface(surface);
		this.SetCenter(center);
		this.rcv(WrapMode.Clamp);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public AxisShapeGroup GetSurface()
	{
		return this.surface;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSurface(AxisShapeGroup value)
	{
		this.surface = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetCenter()
	{
		return this.center;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenter(PointF value)
	{
		this.center = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ColorValue2[] GetFocusStops()
	{
		return this.focusStops;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFocusStops(ColorValue2[] value)
	{
		this.focusStops = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ColorValue2 GetFocusStop()
	{
		return this.focusStop;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFocusStop(ColorValue2 value)
	{
		this.focusStop = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetFocusPoint()
	{
		return this.focusPoint;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFocusPoint(PointF value)
	{
		this.focusPoint = value;
	}
}
