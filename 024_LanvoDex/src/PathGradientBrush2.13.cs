/*
 * Holds the settings of a path gradient brush: a boundary element key, a center point, center and
 * surround colors and focus scales. Each setting has a getter and setter method pair.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : BrushBase
{
	/// <summary>
	/// Only the boundary and center are set here, through their setters, and Clamp is passed to
	/// pvb; the colors and focus scales are left to their setter methods.
	/// </summary>
	public PathGradientBrush2(ElementKey boundaryKey, PointF center)
		: base(PsBrushType.PathGradient)
	{
		Boundary(boundaryKey);
		CenterPoint(center);
		pvb(WrapMode.Clamp);
	}

	public ElementKey Boundary()
	{
		return boundary;
	}

	public void Boundary(ElementKey value)
	{
		boundary = value;
	}

	public PointF CenterPoint()
	{
		return centerPoint;
	}

	public void CenterPoint(PointF value)
	{
		centerPoint = value;
	}

	public BrushColor[] SurroundColors()
	{
		return surroundColors;
	}

	public void SurroundColors(BrushColor[] value)
	{
		surroundColors = value;
	}

	public BrushColor CenterColor()
	{
		return centerColor;
	}

	public void CenterColor(BrushColor value)
	{
		centerColor = value;
	}

	public PointF FocusScales()
	{
		return focusScales;
	}

	public void FocusScales(PointF value)
	{
		focusScales = value;
	}
}
