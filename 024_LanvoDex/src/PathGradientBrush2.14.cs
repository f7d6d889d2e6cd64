/*
 * Path-gradient brush settings: path, centre point, centre and surround colours, and focus point,
 * each stored and returned by plain accessors with no validation. The constructor sets the brush
 * type to path gradient, stores the path and centre, and defaults the wrap mode to clamp.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : BrushBase
{
	public PathGradientBrush2(GradientPath path, PointF centerPoint)
		: base(PsBrushType.PathGradient)
	{
		SetPath(path);
		SetCenterPoint(centerPoint);
		// Clamp is the starting wrap mode; callers can change it afterwards through puy.
		puy(WrapMode.Clamp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GradientPath GetPath()
	{
		return uew;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPath(GradientPath value)
	{
		uew = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetCenterPoint()
	{
		return uex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterPoint(PointF value)
	{
		uex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CoordinatePoint[] GetSurroundColors()
	{
		return uey;
	}

	/// <summary>
	/// The array is stored as given, so later changes by the caller show through here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSurroundColors(CoordinatePoint[] value)
	{
		uey = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CoordinatePoint GetCenterColor()
	{
		return uez;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterColor(CoordinatePoint value)
	{
		uez = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetFocusPoint()
	{
		return ufa;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFocusPoint(PointF value)
	{
		ufa = value;
	}
}
