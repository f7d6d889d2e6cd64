/*
 * Describes a linear gradient brush: the constructor tags the base with the linear-gradient brush
 * type and stores the two end points and the two colors, which read-only properties return
 * unchanged.
 */
using System.Drawing;

internal class GradientBrush2 : BrushBase
{
	/// <summary>
	/// Points and colors are stored exactly as passed, with no clamping, ordering or validation.
	/// </summary>
	public GradientBrush2(PointF startPoint, PointF endPoint, Color startColor, Color endColor, float factor) : base(LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient)
	{
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.startColor = startColor;
		this.endColor = endColor;
		this.factor = factor;
	}

	public Color EndColor
	{
		get
		{
			return this.endColor;
		}
	}

	public Color StartColor
	{
		get
		{
			return this.startColor;
		}
	}

	public PointF EndPoint
	{
		get
		{
			return this.endPoint;
		}
	}

	public PointF StartPoint
	{
		get
		{
			return this.startPoint;
		}
	}

	private PointF startPoint;

	private PointF endPoint;

	private Color startColor;

	private Color endColor;

	private float factor;
}
