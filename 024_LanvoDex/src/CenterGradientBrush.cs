/*
 * Holds the settings of a path-gradient brush: a blend shape, a center point, surround colors, a
 * center color and a focus point, each with a plain getter and setter. The constructor sets the
 * blend and the center, then passes the clamp wrap mode to the inherited qtr.
 */
using System.Runtime.CompilerServices;

internal partial class CenterGradientBrush : GradientBrushBase
{
	public CenterGradientBrush(BarShape A_0, System.Drawing.PointF A_1)
		: base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
	{
		SetBlend(A_0);
		SetCenterPoint(A_1);
		qtr(System.Drawing.Drawing2D.WrapMode.Clamp);
	}

	[SpecialName]
	public BarShape GetBlend()
	{
		return vmp;
	}

	[SpecialName]
	public void SetBlend(BarShape A_0)
	{
		vmp = A_0;
	}

	[SpecialName]
	public System.Drawing.PointF GetCenterPoint()
	{
		return vmq;
	}

	[SpecialName]
	public void SetCenterPoint(System.Drawing.PointF A_0)
	{
		vmq = A_0;
	}

	[SpecialName]
	public Color2[] GetSurroundColors()
	{
		return vmr;
	}

	[SpecialName]
	public void SetSurroundColors(Color2[] A_0)
	{
		vmr = A_0;
	}

	[SpecialName]
	public Color2 GetCenterColor()
	{
		return vms;
	}

	[SpecialName]
	public void SetCenterColor(Color2 A_0)
	{
		vms = A_0;
	}

	[SpecialName]
	public System.Drawing.PointF GetFocusPoint()
	{
		return vmt;
	}

	[SpecialName]
	public void SetFocusPoint(System.Drawing.PointF A_0)
	{
		vmt = A_0;
	}
}
