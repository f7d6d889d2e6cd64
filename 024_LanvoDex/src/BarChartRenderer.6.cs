internal partial class BarChartRenderer : ChartSeriesBase
{
	/// <summary>
	/// Casts the container to spr2759 and keeps it in chart, so A_0 must be an spr2759 or the cast
	/// throws InvalidCastException.
	/// </summary>
	public BarChartRenderer(ChartContainer A_0)
		: base(A_0)
	{
		this.chart = (spr2759)(object)A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection GetBarDirection()
	{
		return this.chart.ikz();
	}

	/// <summary>
	/// A_0 is cast to CartesianPlaneRenderer on either path and must be one. The bars are drawn
	/// first, then both contexts go to lcn().nsf.
	/// </summary>
	internal override void Render(RenderContext A_0, ChartContext A_1)
	{
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = chart.ilc();
		switch (grouping)
		{
		// Stacked and PercentStacked share one path. Every other grouping value is drawn
		// clustered.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
			this.DrawStacked((CartesianPlaneRenderer)A_0, A_1);
			break;
		default:
			this.DrawClustered((CartesianPlaneRenderer)A_0, A_1);
			break;
		}
		this.lcn().nsf(A_0, A_1);
	}

	private void DrawClustered(CartesianPlaneRenderer A_0, ChartContext A_1)
	{
		// Each category slot holds one bar per data set, so the data-set count sets the slot width
		// along with ila().
		this.barThickness = A_0.GetScaledSpacing(this.chart.ikp().Count, this.chart.ila());
		System.Drawing.PointF origin = A_0.__n9f14025af0065b30e47e23eb();
		for (int i = 0; i < this.chart.ikp().Count; i++)
		{
			ChartDataSet dataSet = (ChartDataSet)this.chart.ikp()[i];
			for (int j = 0; j < dataSet.aoch(); j++)
			{
				AxisLabel category = dataSet.aoce().aqqr(j);
				AxisLabel value = dataSet.aocf().aqqr(j);
				// If a category or value is missing, the end point becomes the origin, so the bar
				// has zero length.
				System.Drawing.PointF point = ((category == null || value == null) ? origin : A_0.__n86e50149658661312a9e0b35(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c()));
				this.DrawBar(this.chart.ikp().Count, i, j, origin, point, dataSet, A_1);
			}
		}
	}

	private void DrawStacked(CartesianPlaneRenderer A_0, ChartContext A_1)
	{
		// Stacked bars all share one slot per category, so the slot count is 1 and the group index
		// is always 0.
		this.barThickness = A_0.GetScaledSpacing(1, this.chart.ila());
		System.Drawing.PointF[] baselines = BarChartRenderer.CreateBaselines(this.chart, A_0);
		foreach (ChartDataSet dataSet in this.chart.ikp())
		{
			for (int i = 0; i < dataSet.aoch(); i++)
			{
				AxisLabel category = dataSet.aoce().aqqr(i);
				AxisLabel value = dataSet.aocf().aqqr(i);
				// A missing category or value reuses the current baseline as the end point, which
				// gives a zero-length bar.
				System.Drawing.PointF point = category != null && value != null ? A_0.__n86e50149658661312a9e0b35(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c()) : baselines[i];
				this.DrawBar(1, 0, i, baselines[i], point, dataSet, A_1);
				// The next data set starts its bar at this end point, so the series stack in the
				// order ikp() yields them.
				baselines[i] = point;
			}
		}
	}

	/// <summary>
	/// Builds one start point per category (ikv() of them), each at the plane point for tml() and
	/// value 0.
	/// </summary>
	private static System.Drawing.PointF[] CreateBaselines(spr2759 A_0, CartesianPlaneRenderer A_1)
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[A_0.ikv()];
		System.Drawing.PointF pointF = A_1.__n86e50149658661312a9e0b35(A_0.__nd4735e3a265e16eee03f5971().tml(), 0f);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = pointF;
		}
		return array;
	}

	/// <summary>
	/// Takes the bar rectangle, builds a gradient fill over it, styles that fill from point A_2's
	/// data and applies it to A_6.afnm(). It then makes a slice from the same bounds and points and
	/// hands it on.
	/// </summary>
	private void DrawBar(int A_0, int A_1, int A_2, System.Drawing.PointF A_3, System.Drawing.PointF A_4, ChartDataSet A_5, ChartContext A_6)
	{
		System.Drawing.RectangleF rectangleF = this.GetBarBounds(A_0, A_1, A_3, A_4);
		GradientColor fill = GradientColor.ifh(rectangleF);
		LabelStyler.agyk(fill, A_5.aoco().qne(A_2).xhx(), A_6.afnn().nuy(), A_5.aoby());
		A_6.afnm().iew(fill);
		ChartSlice slice = ChartSlice.aobe(A_2, A_5, chart, A_6, rectangleF, A_3, A_4);
		this.__n5feceb66ffc86f38d952786c(slice);
	}

	/// <summary>
	/// num is the width of the whole group and num2 is this bar's offset within it. For example, a
	/// column with thickness 10, 3 series, index 1, start (100,200) and end (100,40) gives num=30,
	/// num2=10, x=85, x2=95, y2=40, width 10 and height 160.
	/// </summary>
	private System.Drawing.RectangleF GetBarBounds(int A_0, int A_1, System.Drawing.PointF A_2, System.Drawing.PointF A_3)
	{
		float num = this.barThickness * (float)A_0;
		// When tmq() is true the order within the group is reversed. With num=30 and thickness 10,
		// index 0 gets offset 20 instead of 0.
		float num2 = ((this.chart.__nd4735e3a265e16eee03f5971().tmq()) ? (num - this.barThickness * (float)(A_1 + 1)) : (this.barThickness * (float)A_1));
		float x = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column) ? (A_3.X - num / 2f) : A_2.X);
		float y = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar) ? (A_3.Y + num / 2f - this.barThickness) : A_2.Y);
		float x2 = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column) ? (x + num2) : x);
		float y2 = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar) ? (y - num2) : A_3.Y);
		// Column bars have a fixed width and run vertically from start to end. Bar-direction bars
		// have a fixed height and run horizontally from A_2.X to A_3.X.
		float width = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column) ? this.barThickness : (A_3.X - A_2.X));
		float height = ((this.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column) ? (A_2.Y - A_3.Y) : this.barThickness);
		return new System.Drawing.RectangleF(x2, y2, width, height);
	}
}
