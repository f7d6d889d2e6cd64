 /// <summary>
 /// Immutable pair of x and y doubles, set once and only read afterwards.
 /// </summary>
 class FixedPoint : CoordinateBase
 {
	private double x;

	private double y;

	public FixedPoint(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public double X()
	{
		return x;
	}

	public double Y()
	{
		return y;
	}
}
