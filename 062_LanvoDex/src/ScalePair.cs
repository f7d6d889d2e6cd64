/// <summary>
/// A resource holding a scale that defaults to 1.0 and an offset that defaults to 0.
/// </summary>
internal class ScalePair : ResourceBase
{
	private double scale = 1.0;

	private double offset;

	public double Scale
	{
		get
		{
			return this.scale;
		}
		set
		{
			this.scale = value;
		}
	}

	public double Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}
}
