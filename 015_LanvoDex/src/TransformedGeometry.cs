/*
 * Shape fill that builds a linear gradient brush from its angle source and mirror flag, optionally
 * scaled for a chart series. It never reports itself as empty.
 */
using System.Drawing;

internal class TransformedGeometry : BaseShape
{
	private AngleSource transform = new AngleSource();

	private bool mirrored;

	public AngleSource Transform
	{
		get { return transform; }
		set { transform = value; }
	}

	public bool Mirrored
	{
		get { return mirrored; }
		set { mirrored = value; }
	}

	public BaseShape Clone()
	{
		TransformedGeometry copy = new TransformedGeometry();
		copy.Transform = Transform;
		copy.Mirrored = Mirrored;
		return copy;
	}

	public GradientBrush CreateGeometry(RectangleF bounds, ChartSeries2 series, bool applyScale)
	{
		LinearGradientBrush2 brush = new LinearGradientBrush2(bounds, Transform.Angle, Mirrored);
		// Without applyScale the series is not used at all.
		if (applyScale)
		{
			brush.Transform = MatrixFactory2.CreateScaleMatrix(series);
		}
		return brush;
	}

	public bool IsEmpty
	{
		get { return false; }
	}
}
