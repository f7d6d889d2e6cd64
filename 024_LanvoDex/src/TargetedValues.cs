/// <summary>
/// Holds a renderer and an array of doubles given at construction and returns both unchanged
/// through Path and Values, without checking or copying them.
/// </summary>
internal class TargetedValues : ResourceBase, IVectorSource
{
	private readonly IPageRenderer renderer;
	private readonly double[] values;

	public TargetedValues(IPageRenderer renderer, double[] values)
	{
		this.renderer = renderer;
		this.values = values;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public IPageRenderer Path()
	{
		return this.renderer;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public double[] Values()
	{
		return this.values;
	}
}
