/*
 * Lays out a pie chart's plot area inside a fixed size: margins shrink the area, and the
 * constructor pads the longer side so the circle of Radius sits centred. Point mapping is not
 * supported, and the drawing hooks do nothing. Later ExpandMargins calls change GetCenter and
 * Radius but do not centre the plot again.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PieChartPlane : sprᴠ
{
	private readonly float margin;

	private float bottom;

	private float left;

	private float right;

	private SizeF size;

	private float top;

	internal PieChartPlane(SizeF size, bool skipMargins)
	{
		this.size = size;
		margin = atl.ᜈ(10d);
		CenterPlot(skipMargins);
	}

	internal float Radius
	{
		get
		{
			// Radius is half the shorter plot side, so the circle fits in both directions.
			if (PlotWidth > PlotHeight)
			{
				return PlotHeight / 2f;
			}
			return PlotWidth / 2f;
		}
	}

	private float PlotWidth
	{
		get
		{
			return size.Width - (left + right);
		}
	}

	private float PlotHeight
	{
		get
		{
			return size.Height - (top + bottom);
		}
	}

	public PointF MapPoint(float x, float y)
	{
		throw new NotSupportedException();
	}

	public PointF[] MapPoints(sprᰠ source)
	{
		throw new NotSupportedException();
	}

	public PointF GetCenter()
	{
		return new PointF(PlotWidth / 2f + left, PlotHeight / 2f + top);
	}

	public void ExpandMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
	{
		// Margins only grow, so a smaller value leaves the current one in place.
		left = Math.Max(left, leftMargin);
		right = Math.Max(right, rightMargin);
		top = Math.Max(top, topMargin);
		bottom = Math.Max(bottom, bottomMargin);
	}

	public virtual RectangleF GetBounds()
	{
		return new RectangleF(0f, 0f, size.Width, size.Height);
	}

	public void BeginDraw()
	{
	}

	void sprᴠ.ᜄ()
	{
		BeginDraw();
	}

	public void EndDraw()
	{
	}

	void sprᴠ.ᜅ()
	{
		EndDraw();
	}

	public DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Pie;
		}
	}

	public float Left
	{
		get
		{
			return left;
		}
	}

	float sprᴠ.ᜀ()
	{
		return Left;
	}

	public float Right
	{
		get
		{
			return right;
		}
	}

	float sprᴠ.ᜁ()
	{
		return Right;
	}

	public float Top
	{
		get
		{
			return top;
		}
	}

	float sprᴠ.ᜂ()
	{
		return Top;
	}

	public float Bottom
	{
		get
		{
			return bottom;
		}
	}

	float sprᴠ.ᜃ()
	{
		return Bottom;
	}

	private void CenterPlot(bool skipMargins)
	{
		if (!skipMargins)
		{
			ExpandMargins(margin, margin, margin, margin);
		}
		float diameter = Radius * 2f;
		// For example, with no margins and a 200 by 100 size, the radius is 50 and the diameter of
		// 100 is below the width of 200, so left becomes 50 and right is set equal, leaving a 100
		// by 100 square.
		if (diameter < PlotWidth)
		{
			left += (PlotWidth - diameter) / 2f;
			right = left;
		}
		else if (diameter < PlotHeight)
		{
			top += (PlotHeight - diameter) / 2f;
			bottom = top;
		}
	}
}
