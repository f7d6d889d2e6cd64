/// <summary>
/// Adds a read-only scale factor to a CollectionItem built from width and height.
/// </summary>
internal class ScaledSize : CollectionItem
{
	private double scale;

	public ScaledSize(int width, int height, double scale) : base(width, height)
	{
		this.scale = scale;
	}

	public double Scale
	{
		get
		{
			return this.scale;
		}
	}
}
