/*
 * Holds the settings of a path gradient brush: the boundary path, a center point, the colors at
 * the center and along the boundary, and a focus point. The constructor passes the path-gradient
 * brush type to the base class and sets clamped wrapping. The colors and the focus point stay
 * unset until they are assigned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : PsGradientBrush
{
	private PsPath path;

	private PointF center;

	private ArgbColor[] surroundColors;

	private ArgbColor centerColor;

	private PointF focusPoint;

	public PathGradientBrush2(PsPath path, PointF center)
			: base(PsBrushType.PathGradient)
	{
		Path = path;
		Center = center;
		SetWrapMode(WrapMode.Clamp);
	}

	public PsPath Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}

	public PointF Center
	{
		get
		{
			return center;
		}
		set
		{
			center = value;
		}
	}

	public ArgbColor[] SurroundColors
	{
		get
		{
			return surroundColors;
		}
		set
		{
			surroundColors = value;
		}
	}

	public ArgbColor CenterColor
	{
		get
		{
			return centerColor;
		}
		set
		{
			centerColor = value;
		}
	}

	public PointF FocusPoint
	{
		get
		{
			return focusPoint;
		}
		set
		{
			focusPoint = value;
		}
	}
}
