/*
 * Turns each series of a bar chart into rectangle shapes with data labels. Plot picks stacked or
 * clustered layout from the chart's grouping; both map each point's two values through PointAt and
 * pass a start and an end point to DrawBar, and only then does the primary group's Plot run.
 * GetBarBounds builds the rectangle from those points and the barWidth field, which each layout
 * method sets before its first DrawBar call.
 */
using System;

internal class BarChartRenderer : ChartPlotter
{
	
	/// <summary>
	/// The constructor argument, kept under its own type for the bar-specific queries; the cast
	/// throws if the argument is of another type.
	/// </summary>
	private readonly sprᾖ barChart;
	
	private float barWidth;
	
	public BarChartRenderer(sprᷯ A_0)
        : base(A_0)
	{
		this.barChart = (sprᾖ) A_0;
	}
	
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection Direction()
	{
		return this.barChart.GetBarDirection();
	}
	
	internal override void Plot(sprᭌ A_0, sprᯇ A_1)
	{
		switch (this.barChart.GetGrouping())
		{
		// Both stacked groupings share one path; every other grouping falls through to
		// side-by-side bars.
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
			this.PlotStacked((sprᬁ) A_0, A_1);
			break;
		default:
			this.PlotClustered((sprᬁ) A_0, A_1);
			break;
		}
		this.PrimaryGroup().Plot(A_0, A_1);
	}
	
	private void PlotClustered(sprᬁ A_0, sprᯇ A_1)
	{
		// Clustered bars share each category slot among all series, so the width comes from the
		// series count and the gap width.
		this.barWidth = A_0.ᜀ(this.barChart.ᜎ().Count, this.barChart.GetGapWidth());
		System.Drawing.PointF origin = A_0.Center();
		for (int b = 0; b < this.barChart.ᜎ().Count; b++)
		{
			sprᬅ series = (sprᬅ) this.barChart.ᜎ()[b];
			for (int d = 0; d < series.PointCount(); d++)
			{
				ChartValue x = series.PrimarySeries().ᜀ(d);
				ChartValue y = series.SecondarySeries().ᜀ(d);
				System.Drawing.PointF end;
				if (x != null && y != null)
				{
					end = A_0.PointAt(x.Value(), y.Value());
				}
				else
				{
					// A missing value draws the bar from the centre point to itself, giving zero
					// length.
					end = origin;
				}
				// The series count and index b place this series' bar in slot b of the group.
				this.DrawBar(this.barChart.ᜎ().Count, b, d, origin, end, series, A_1);
			}
		}
	}
	
	private void PlotStacked(sprᬁ A_0, sprᯇ A_1)
	{
		// A count of one gives each stacked segment the full group width.
		this.barWidth = A_0.ᜀ(1, this.barChart.GetGapWidth());
		System.Drawing.PointF[] baseline = CreateBaseline(this.barChart, A_0);
		foreach (sprᬅ series in this.barChart.ᜎ())
		{
			for (int c = 0; c < series.PointCount(); c++)
			{
				ChartValue x = series.PrimarySeries().ᜀ(c);
				ChartValue y = series.SecondarySeries().ᜀ(c);
				// A missing value leaves the stack where the previous series ended.
				System.Drawing.PointF end = x != null && y != null ? A_0.PointAt(x.Value(), y.Value()) : baseline[c];
				this.DrawBar(1, 0, c, baseline[c], end, series, A_1);
				// This end becomes the next series' start at the same point index, so segments
				// chain with no gaps.
				baseline[c] = end;
			}
		}
	}
	
	private static System.Drawing.PointF[] CreateBaseline(sprᾖ A_0, sprᬁ A_1)
	{
		// Every entry starts at the point for the x-axis value ᜋ() and 0.
		System.Drawing.PointF[] points = new System.Drawing.PointF[A_0.dig()];
		System.Drawing.PointF start = A_1.PointAt(A_0.XAxis().ᜋ(), 0f);
		for (int c = 0; c < points.Length; c++)
		{
			points[c] = start;
		}
		return points;
	}
	
	private void DrawBar(int A_0, int A_1, int A_2, System.Drawing.PointF A_3, System.Drawing.PointF A_4, sprᬅ A_5, sprᯇ A_6)
	{
		System.Drawing.RectangleF a = this.GetBarBounds(A_0, A_1, A_3, A_4);
		sprḖ b = sprḖ.FromRectangleSegment(a);
		sprᾫ.AppendElements(b, A_5.Axes().ᜀ(A_2).ᜃ(), (ThemedShapeBase) A_6.StyleResolver().fde(), A_5.Index());
		A_6.CurrentState().ᜁ((sprᯩ) b);
		DataLabelLayout c = DataLabelLayout.Create(A_2, A_5, (sprᷯ) this.barChart ,A_6, a, A_3, A_4);
		this.AddElement(c);
	}
	
	/// <summary>
	/// A_0 bars per group and slot A_1 go from start A_2 to end A_3. Example: barWidth 10, three
	/// series, column ending at X 100: group width 30, left 85, slots at 85, 95 and 105.
	/// </summary>
	private System.Drawing.RectangleF GetBarBounds(int A_0, int A_1, System.Drawing.PointF A_2, System.Drawing.PointF A_3)
	{
		float groupWidth = this.barWidth * A_0;
		float offset;
		if (this.barChart.XAxis().grx())
		{
			// When the x-axis flag grx() is set, slots are counted from the far end: with three
			// slots of 10, slot 0 gets offset 20.
			offset = groupWidth - this.barWidth * (A_1 + 1);
		}
		else
		{
			offset = this.barWidth * A_1;
		}
		float left;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			left = A_3.X - groupWidth / 2f;
		}
		else
		{
			left = A_2.X;
		}
		float top;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
		{
			// For horizontal bars the group is centred on the end's Y; slots then step upward by
			// the offset.
			top = A_3.Y + groupWidth / 2f - this.barWidth;
		}
		else
		{
			top = A_2.Y;
		}
		float x;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			x = left + offset;
		}
		else
		{
			x = left;
		}
		float y;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
		{
			y = top - offset;
		}
		else
		{
			y = A_3.Y;
		}
		float width;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			width = this.barWidth;
		}
		else
		{
			width = A_3.X - A_2.X;
		}
		float height;
		if (this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar)
		{
			height = this.barWidth;
		}
		else
		{
			// Column height is measured from the start down to the end, so it is positive when the
			// end lies above the start.
			height = A_2.Y - A_3.Y;
		}
		return new System.Drawing.RectangleF(x, y, width, height);
	}
}
