/*
 * Holds a fixed depth: Measure always returns it, and Transform scales a size's width and height
 * by the same factor that brings its depth to it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ListDataSource : TransformBase2
{
	private readonly double depth;

	public ListDataSource(double value)
	{
		depth = value;
	}

	public override double Measure(ElementCollectionBase element)
	{
		return depth;
	}

	public override Dimension2 Transform(Dimension2 size)
	{
		Extent3D extent = new Extent3D();
		extent.Depth = depth;
		// A zero source depth leaves the scale at 0, so width and height collapse to 0; for
		// example, a depth of 4 over a source depth of 2 gives scale 2, turning width 3 into 6.
		double scale = 0.0;
		if (size.Depth != 0.0)
		{
			scale = extent.Depth / size.Depth;
		}
		extent.Width = size.Width * scale;
		extent.Height = size.Height * scale;
		return extent;
	}
}
