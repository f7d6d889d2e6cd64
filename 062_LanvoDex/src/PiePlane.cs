/*
 * Lays out a pie plot area inside a fixed size. Insets start at zero, grow through SetBounds, and
 * are then adjusted so that the inner area becomes centered along its longer side. Height gives
 * the radius and Center the midpoint of that area. Point mapping is not supported.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PiePlane : IChartPlane
{
	internal PiePlane(SizeF size, bool hasLayout)
	{
		this.size = size;
		this.margin = Units.PointsToEmus(10.0);
		this.Layout(hasLayout);
	}

	/// <summary>
	/// Takes half the smaller inner dimension, the radius of the largest circle that fits.
	/// </summary>
	internal float Height()
	{
		return (this.InnerWidth() > this.InnerHeight()) ? (this.InnerHeight() / 2f) : (this.InnerWidth() / 2f);
	}

	private float InnerWidth()
	{
		return this.size.Width - (this.left + this.right);
	}

	private float InnerHeight()
	{
		return this.size.Height - (this.top + this.bottom);
	}

	public PointF PointAt(float x, float y)
	{
		throw new NotSupportedException(PdfNamedAction.DecryptString("", 10));
	}

	public PointF[] PointsFor(ChartModel model)
	{
		throw new NotSupportedException(PdfNamedAction.DecryptString("", 1));
	}

	public PointF Center()
	{
		return new PointF(this.InnerWidth() / 2f + this.left, this.InnerHeight() / 2f + this.top);
	}

	/// <summary>
	/// Math.Max only ever widens an inset. After construction, a call here can enlarge the insets
	/// but does not re-center the area.
	/// </summary>
	public void SetBounds(float left, float right, float top, float bottom)
	{
		this.left = Math.Max(this.left, left);
		this.right = Math.Max(this.right, right);
		this.top = Math.Max(this.top, top);
		this.bottom = Math.Max(this.bottom, bottom);
	}

	public virtual RectangleF GetBounds()
	{
		return new RectangleF(0f, 0f, this.size.Width, this.size.Height);
	}

	public void Reset3()
	{
	}

	void IChartPlane.Reset()
	{
		this.Reset3();
	}

	public void Commit()
	{
	}

	void IChartPlane.Refresh()
	{
		this.Commit();
	}

	public DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Pie;
	}

	public float Reset()
	{
		return this.left;
	}

	float IChartPlane.Left()
	{
		return this.Reset();
	}

	public float Refresh()
	{
		return this.right;
	}

	float IChartPlane.Top()
	{
		return this.Refresh();
	}

	public float TopInset()
	{
		return this.top;
	}

	float IChartPlane.Width()
	{
		return this.TopInset();
	}

	public float Width()
	{
		return this.bottom;
	}

	float IChartPlane.Height()
	{
		return this.Width();
	}

	/// <summary>
	/// Without a layout, all four insets become the 10-point margin. The slack along the longer
	/// axis is then split evenly. For a size of 200 by 100 with a margin of 10, the inner area is
	/// 180 by 80, the diameter is 80, and left and right both become 10 + 50 = 60.
	/// </summary>
	private void Layout(bool hasLayout)
	{
		if (!hasLayout)
		{
			this.SetBounds(this.margin, this.margin, this.margin, this.margin);
		}
		float diameter = this.Height() * 2f;
		if (diameter < this.InnerWidth())
		{
			this.left += (this.InnerWidth() - diameter) / 2f;
			// Copying left keeps equal insets on both sides; when the inner area is square,
			// neither branch runs.
			this.right = this.left;
		}
		else if (diameter < this.InnerHeight())
		{
			this.top += (this.InnerHeight() - diameter) / 2f;
			this.bottom = this.top;
		}
	}

	private readonly float margin;

	private float bottom;

	private float left;

	private float right;

	private SizeF size;

	private float top;
}
