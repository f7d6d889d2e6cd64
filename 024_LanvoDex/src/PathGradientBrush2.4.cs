/*
 * Holds the settings of a path gradient brush: a path key, center point, color array, focus color
 * and focus point, each kept in a field behind a plain getter and setter.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : PsBrush
{
	public PathGradientBrush2(ElementKey path, PointF center) : base(PsBrushType.PathGradient)
	{
		this.SetPath(path);
		this.SetCenter(center);
		// Clamp is passed to qvx at construction.
		this.qvx(WrapMode.Clamp);
	}

	public ElementKey GetPath()
	{
		return this.vou;
	}

	public void SetPath(ElementKey path)
	{
		this.vou = path;
	}

	public PointF GetCenter()
	{
		return this.vov;
	}

	public void SetCenter(PointF center)
	{
		this.vov = center;
	}

	public ArgbColor[] GetColors()
	{
		return this.vow;
	}

	public void SetColors(ArgbColor[] colors)
	{
		// Stores the caller's array reference, so later changes to that array show through
		// GetColors.
		this.vow = colors;
	}

	public ArgbColor GetFocus()
	{
		return this.vox;
	}

	public void SetFocus(ArgbColor focus)
	{
		this.vox = focus;
	}

	public PointF GetFocusPoint()
	{
		return this.voy;
	}

	public void SetFocusPoint(PointF focusPoint)
	{
		this.voy = focusPoint;
	}
}
