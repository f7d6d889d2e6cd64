/*
 * Scales measurements by a fixed factor. Measure takes the largest line gap among the content
 * blocks and multiplies it by the factor. Transform multiplies width, height and depth by the same
 * factor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ScalingTransform : TransformBase2
{
	private readonly double scale;

	public ScalingTransform(double scale)
	{
		this.scale = scale;
	}

	public override double Measure(ElementCollectionBase elements)
	{
		// Starting at 0 means an empty collection measures 0. For example, gaps 2, 5 and 3 with
		// scale 1.5 give 7.5.
		double num = 0.0;
		foreach (IDataSource current in elements.ContentBlocks())
		{
			if (num < current.Data().Alignment().LineGap)
			{
				num = current.Data().Alignment().LineGap;
			}
		}
		return num * scale;
	}

	public override Dimension2 Transform(Dimension2 size)
	{
		Extent3D extent = new Extent3D();
		extent.Width = size.Width * scale;
		extent.Height = size.Height * scale;
		extent.Depth = size.Depth * scale;
		return extent;
	}
}
