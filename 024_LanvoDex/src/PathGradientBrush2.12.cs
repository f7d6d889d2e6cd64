/*
 * Holds the parameters of a path gradient brush: the path, centre point, surround and centre
 * colours, and focus scales. Each is stored and returned through a plain getter and setter pair.
 * The constructor sets the path and centre point through their setters and calls qay with
 * WrapMode.Clamp. The colours and focus scales keep their default values until they are set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientBrush2 : BrushBase
{
	private GraphicsPath2 path;
	private PointF centerPoint;
	/// <summary>
	/// The setter stores the array reference as given, so later changes to that array show through
	/// the getter.
	/// </summary>
	private PdfColor[] surroundColors;
	private PdfColor centerColor;
	private PointF focusScales;

	public PathGradientBrush2(GraphicsPath2 path, PointF centerPoint)
		: base(PsBrushType.PathGradient)
	{
		SetPath(path);
		SetCenterPoint(centerPoint);
		qay(WrapMode.Clamp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GraphicsPath2 GetPath()
	{
		return path;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPath(GraphicsPath2 value)
	{
		path = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetCenterPoint()
	{
		return centerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterPoint(PointF value)
	{
		centerPoint = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfColor[] GetSurroundColors()
	{
		return surroundColors;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSurroundColors(PdfColor[] value)
	{
		surroundColors = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfColor GetCenterColor()
	{
		return centerColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCenterColor(PdfColor value)
	{
		centerColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PointF GetFocusScales()
	{
		return focusScales;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFocusScales(PointF value)
	{
		focusScales = value;
	}
}
