/// <summary>
/// Immutable pair of horizontal and vertical doubles, fixed by the constructor and only read
/// afterwards.
/// </summary>
class Extent2D : PathItem
{
	private double horizontal;

	private double vertical;

	public double Horizontal()
	{
		return horizontal;
	}

	public double Vertical()
	{
		return vertical;
	}

	public Extent2D(double horizontal, double vertical)
	{
		this.horizontal = horizontal;
		this.vertical = vertical;
	}
}
