/*
 * Holds the settings of a path gradient brush: a source path, a center point, surround and focus
 * gradient stops, and an offset. The constructor sets the path and center and sets clamp wrapping
 * through qgv. The other settings keep their defaults until their setters run, so surroundPoints
 * starts as null.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PathGradientBrush2 : BrushBase
{
	private GradientSourcePath sourcePath;

	private PointF centerPoint;

	private GradientStop[] surroundPoints;

	private GradientStop focusPoint;

	private PointF offset;

	public PathGradientBrush2(GradientSourcePath A_0, PointF A_1) : base(PsBrushType.PathGradient)
	{
		this.SetSourcePath(A_0);
		this.SetCenterPoint(A_1);
		this.qgv(WrapMode.Clamp);
	}

	public GradientSourcePath GetSourcePath()
	{
		return this.sourcePath;
	}

	public void SetSourcePath(GradientSourcePath A_0)
	{
		this.sourcePath = A_0;
	}

	public PointF GetCenterPoint()
	{
		return this.centerPoint;
	}

	public void SetCenterPoint(PointF A_0)
	{
		this.centerPoint = A_0;
	}

	public GradientStop[] GetSurroundPoints()
	{
		return this.surroundPoints;
	}

	public void SetSurroundPoints(GradientStop[] A_0)
	{
		this.surroundPoints = A_0;
	}

	public GradientStop GetFocusPoint()
	{
		return this.focusPoint;
	}

	public void SetFocusPoint(GradientStop A_0)
	{
		this.focusPoint = A_0;
	}

	public PointF GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(PointF A_0)
	{
		this.offset = A_0;
	}
}
