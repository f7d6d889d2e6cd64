/*
 * Holds the settings of a path gradient brush (path, center point, surround colors, center color
 * and focus scales), each read and written through a same-named getter and setter method pair. The
 * constructor passes the path-gradient type to the base class, stores the path and center, and
 * calls pvz with clamp wrap mode; the remaining fields keep their defaults until set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class GradientBrush : BrushBase
{
	private GraphicsPath2 path;
	private PointF centerPoint;
	private ArgbColor[] surroundColors;
	private ArgbColor centerColor;
	private PointF focusScales;

	public GradientBrush(GraphicsPath2 gradientPath, PointF center)
		: base(PsBrushType.PathGradient) { 
			Path(gradientPath); 
			CenterPoint(center); 
			pvz(WrapMode.Clamp); 
		}

	public GraphicsPath2 Path()
	{
		return path;
	}

	public void Path(GraphicsPath2 value)
	{
		path = value;
	}

	public PointF CenterPoint()
	{
		return centerPoint;
	}

	public void CenterPoint(PointF value)
	{
		centerPoint = value;
	}

	public ArgbColor[] SurroundColors()
	{
		return surroundColors;
	}

	/// <summary>
	/// Stores the array reference as given, with no copy and no check of its length against the
	/// path.
	/// </summary>
	public void SurroundColors(ArgbColor[] value)
	{
		surroundColors = value;
	}

	public ArgbColor CenterColor()
	{
		return centerColor;
	}

	public void CenterColor(ArgbColor value)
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
