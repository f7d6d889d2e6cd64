/*
 * Abstract base for gradient brushes that hands its brush type to sprₒ and holds stop pen styles,
 * offsets and weights. The setters store the given array references as they are, without copying
 * them or checking their lengths.
 */
using LanvoDex.General.Paper.Drawing;

internal abstract class GradientBrush : sprₒ
{
	protected GradientBrush(PsBrushType brushType)
		: base(brushType)
	{
	}

	public PsPenStyle[] Stops
	{
		get
		{
			return stops;
		}
		set
		{
			stops = value;
		}
	}

	public float[] Offsets
	{
		get
		{
			return offsets;
		}
		set
		{
			offsets = value;
		}
	}

	public float[] Weights
	{
		get
		{
			return weights;
		}
		set
		{
			weights = value;
		}
	}

	private PsPenStyle[] stops;

	private float[] offsets;

	private float[] weights;
}
