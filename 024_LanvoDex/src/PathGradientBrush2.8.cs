/*
 * Holds a path-gradient brush's shape path, center point, center color, surround colors and focus
 * point, each kept through a plain get/set pair.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathGradientBrush2 : spr3076
{
	public SlicePath GetBlend()
	{
		return this.uqq;
	}

	public void SetBlend(SlicePath value)
	{
		this.uqq = value;
	}

	public PointF GetCenterPoint()
	{
		return this.uqr;
	}

	public void SetCenterPoint(PointF value)
	{
		this.uqr = value;
	}

	public Sample[] GetSurroundColors()
	{
		return this.uqs;
	}

	public void SetSurroundColors(Sample[] value)
	{
		this.uqs = value;
	}

	public Sample GetCenterColor()
	{
		return this.uqt;
	}

	public void SetCenterColor(Sample value)
	{
		this.uqt = value;
	}

	public PointF GetFocusPoint()
	{
		return this.uqu;
	}

	public void SetFocusPoint(PointF value)
	{
		this.uqu = value;
	}

	/// <summary>
	/// Only the path and center point are set here, and WrapMode.Clamp is passed to the base qhy;
	/// the colors and focus stay unset until assigned.
	/// </summary>
	public PathGradientBrush2(SlicePath path, PointF centerPoint) : base(PsBrushType.PathGradient)
	{
		this.SetBlend(path);
		this.SetCenterPoint(centerPoint);
		this.qhy(WrapMode.Clamp);
	}
}
