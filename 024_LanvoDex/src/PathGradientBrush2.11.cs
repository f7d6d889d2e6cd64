/*
 * Holds the settings of a path-gradient brush: its path, center point, surround colors, center
 * color and focus scales, each read and written through a paired getter and setter. The
 * constructor sets the path and center and passes WrapMode.Clamp to qdr. The surround colors stay
 * null and the focus scales stay (0, 0) until they are set.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathGradientBrush2 : PsBrushBase
{
	private GradientPath path;

	private PointF centerPoint;

	private ArgbColor[] surroundColors;

	private ArgbColor centerColor;

	private PointF focusScales;

	public PathGradientBrush2(GradientPath gradientPath, PointF center)
        : base(PsBrushType.PathGradient)
    {
		Path(gradientPath);
		CenterPoint(center);
		qdr(WrapMode.Clamp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GradientPath Path()
	{
		return path;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Path(GradientPath value)
	{
		path = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF CenterPoint()
	{
		return centerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void CenterPoint(PointF value)
	{
		centerPoint = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArgbColor[] SurroundColors()
	{
		return surroundColors;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SurroundColors(ArgbColor[] value)
	{
		// Stores the caller's array itself, so later changes to that array show through this
		// brush.
		surroundColors = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArgbColor CenterColor()
	{
		return centerColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void CenterColor(ArgbColor value)
	{
		centerColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF FocusScales()
	{
		return focusScales;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void FocusScales(PointF value)
	{
		focusScales = value;
	}
}
