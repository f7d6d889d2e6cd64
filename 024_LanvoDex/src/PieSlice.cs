/*
 * Lays out a pie chart's square plot area inside a fixed size. The constructor stores the size and
 * calls AdjustMargins, which may apply default margins and then pads the longer side so the plot
 * width and height match. Radius and GetCenter are worked out from the size and the current
 * margins, so they change whenever SetMargins grows a margin.
 */
using System;
using System.Drawing;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PieSlice : RenderNode
{
	private readonly float defaultMargin;

	private float bottomMargin;

	private float leftMargin;

	private float rightMargin;

	private SizeF size;

	private float topMargin;

	internal PieSlice(SizeF size, bool keepMargins)
	{
		this.size = size;
		defaultMargin = MathUtil.ConvertUnits(10.0);
		AdjustMargins(keepMargins);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Radius()
	{
		// Radius is half the shorter plot side: size 200×100 with margins of 10 gives a plot of
		// 180×80, so the radius is 40.
		if (PlotWidth() > PlotHeight())
		{
			return PlotHeight() / 2f;
		}
		return PlotWidth() / 2f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float PlotWidth()
	{
		return size.Width - (leftMargin + rightMargin);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float PlotHeight()
	{
		return size.Height - (topMargin + bottomMargin);
	}

	public PointF ConvertPoint(float x, float y)
	{
		// Point mapping is not supported on this plane, so the call always throws.
		throw new NotSupportedException(Pdf3DActivation.Decode("븂츄މ嬊搌攎旐昒曔朖枘檚歜涞⨠頢끤⤦\ue468\ue56a㨬繮⬰\ue672鮴눶겸⸺쾼끾\u2b80\ue782ꗄ얆\ue884\ue986뫨鞪볬ࣰ߮૲양఺౼翾\ue78f☁晃\ue2b5㣇罉튋㋍硏끑䃓䋕娗᫙ꛟ\ue59b⣝ꏟ⋡硦䗭㧯⛱큳㷵㻷⯹", 5));
	}

	public PointF[] GetSeriesPoints(ChartSeries series)
	{
		throw new NotSupportedException(Pdf3DActivation.Decode("᎞ၠ⒢ᾄㆦᶈエṪᢼ乮Ἠጲ", 7));
	}

	public PointF GetCenter()
	{
		// The center is the plot's midpoint, shifted by the left and top margins.
		return new PointF(PlotWidth() / 2f + leftMargin, PlotHeight() / 2f + topMargin);
	}

	public void SetMargins(float left, float right, float top, float bottom)
	{
		// Margins start at zero and only grow, because each side keeps the larger of its current
		// and requested value.
		leftMargin = Math.Max(leftMargin, left);
		rightMargin = Math.Max(rightMargin, right);
		topMargin = Math.Max(topMargin, top);
		bottomMargin = Math.Max(bottomMargin, bottom);
	}

	public virtual RectangleF GetBounds()
	{
		// Bounds cover the whole size and ignore the margins.
		return new RectangleF(0f, 0f, size.Width, size.Height);
	}

	public void Initialize()
	{
	}

	public void Invalidate()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Pie;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float LeftMargin()
	{
		return leftMargin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float RightMargin()
	{
		return rightMargin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float TopMargin()
	{
		return topMargin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float BottomMargin()
	{
		return bottomMargin;
	}

	private void AdjustMargins(bool keepMargins)
	{
		if (!keepMargins)
		{
			SetMargins(defaultMargin, defaultMargin, defaultMargin, defaultMargin);
		}
		// With a 180×80 plot the diameter is 80, so the left margin grows by 50 to 60 and the
		// right margin is set to 60. The plot becomes 80×80.
		float diameter = Radius() * 2f;
		if (diameter < PlotWidth())
		{
			leftMargin += (PlotWidth() - diameter) / 2f;
			rightMargin = leftMargin;
		}
		else if (diameter < PlotHeight())
		{
			topMargin += (PlotHeight() - diameter) / 2f;
			bottomMargin = topMargin;
		}
	}
}
