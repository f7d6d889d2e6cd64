// The 3D pie of the ChartView chart rendering (ChartLabelLayout2, chart kinds 45/48): written from its callers. The slice
// angles, explode offsets, fitting and painting are the built PieChart's (the PagePreview rendering's pie, ChartLayout2),
// reached by deriving from it; only the data side differs: the points are a SampleCollection of ShapeElement and the
// series a ChartSeriesGroup. SetSeries is PieChart.Render(ChartSeries2), Layout(Canvas) its Paint, Draw its label pass.
using System;
using System.Drawing;

internal class PieChart2 : PieChart
{
	private SampleCollection points;

	private ChartSeriesGroup context;

	private SliceBrush[] brushes = new SliceBrush[0];

	public PieChart2(float x, float y, float width, float height, double[] values, Color[] colors, float depth, string[] labels, SampleCollection points)
		: base(x, y, width, height, values, colors, depth, labels)
	{
		this.points = points;
	}

	/// <summary>
	/// The series the pie shows (set by SetSeries).
	/// </summary>
	internal ChartSeriesGroup GetContext()
	{
		return context;
	}

	/// <summary>
	/// The slices in painting order, each with the data point it shows.
	/// </summary>
	internal new SliceBrush[] GetSlices()
	{
		return brushes;
	}

	/// <summary>
	/// Takes the first-slice angle and the explode of every point from the series and lays out the slices, as
	/// PieChart.Render does for ChartSeries2.
	/// </summary>
	internal void SetSeries(ChartSeriesGroup series)
	{
		context = series;
		SetStartAngle(series.Rotation() - 90);
		float[] explode = new float[points.Count];
		for (int index = 0; index < points.Count; index++)
		{
			explode[index] = points.GetItem(index).GetCachedHeight() / 100f;
		}
		SetExplode(explode);
		Layout();
		if (ShowLabels)
		{
			FitToRect(GetBoundingRect());
		}
	}

	/// <summary>
	/// The built layout, then each slice tied to its data point (SliceOrder[i] is the data index of Slices[i]).
	/// </summary>
	protected override void Layout()
	{
		base.Layout();
		brushes = new SliceBrush[Slices.Length];
		for (int index = 0; index < Slices.Length; index++)
		{
			brushes[index] = new SliceBrush(Slices[index], points.GetItem((int)SliceOrder[index]));
		}
	}

	/// <summary>
	/// Paints the slices: bottoms, sides front to back, tops.
	/// </summary>
	internal void Layout(Canvas canvas)
	{
		Paint(canvas);
	}

	/// <summary>
	/// Paints the data labels: their boxes are placed on this pie's slices by the ChartView rendering's label
	/// layout (kept in each label's ClipBounds) and drawn there, as the 2D pie of this rendering draws them.
	/// </summary>
	internal void Draw(Canvas canvas)
	{
		ChartView chart = context.GetChart();
		double total = 0d;
		foreach (double value in GetValues())
		{
			total += value;
		}
		ChartLabelLayout2.LayoutDataLabels(canvas, this);
		foreach (SliceBrush slice in brushes)
		{
			if (slice == null || slice.GetOutline().Length < 1)
			{
				continue;
			}
			ShapeElement point = slice.GetDataPoint();
			PageOverlay label = point.ChildShapes();
			if (!label.CanCommit())
			{
				continue;
			}
			double ratio = total != 0d ? Math.Abs(point.GetWidthValue()) / total : 0.01;
			PieChartRenderer2.RenderCell(canvas, chart, point.Owner().Axis.GetIndex(), point.IndexInParent(), ratio, label.ClipBounds, 0d);
		}
	}
}

/// <summary>
/// One slice of PieChart2: the built PieSlice (its geometry and painting) and the ShapeElement it shows.
/// </summary>
internal class SliceBrush
{
	private PieSlice slice;

	private ShapeElement dataPoint;

	internal SliceBrush(PieSlice slice, ShapeElement dataPoint)
	{
		this.slice = slice;
		this.dataPoint = dataPoint;
	}

	internal ShapeElement GetDataPoint()
	{
		return dataPoint;
	}

	/// <summary>
	/// The slice's label text (empty: no label).
	/// </summary>
	internal string GetOutline()
	{
		return slice.LabelLines();
	}

	/// <summary>
	/// A point on the slice's bisector (0.5 on the rim); angle is the bisector's angle in 0 to 360.
	/// </summary>
	internal PointF GetPointOnArc(float ratio, out float angle)
	{
		return slice.GetPointAt(ratio, out angle);
	}

	internal float GetDepth()
	{
		return slice.Depth();
	}
}
