/// <summary>
/// Path item holding a width and height that only the constructor sets and that are read back
/// unchanged.
/// </summary>
internal class OffsetPoint : PathItem {
	private double width;

	private double height;

	public OffsetPoint(double A_0, double A_1)
	{
		this.width = A_0;
		this.height = A_1;
	}

	public double Width()
	{
		return this.width;
	}

	public double Height()
	{
		return this.height;
	}
}
