 /// <summary>
 /// Editable x/y point that may carry an owning ParsedElementList, which Bounds returns. Offset
 /// adds the deltas in place, and Transform passes both coordinates to the transform's rzy and
 /// writes both results back. Both clone methods copy only the coordinates, so the copy has no
 /// owner.
 /// </summary>
 class MutablePoint : IMatrixCloneable
 {
	private double x;

	private double y;

	private ParsedElementList owner;

	public MutablePoint(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public double X()
	{
		return x;
	}

	public void X(double value)
	{
		x = value;
	}

	public double Y()
	{
		return y;
	}

	public void Y(double value)
	{
		y = value;
	}

	public ParsedElementList Bounds()
	{
		return owner;
	}

	public void Owner(ParsedElementList value)
	{
		owner = value;
	}

	public IMatrixCloneable CloneTyped()
	{
		return new MutablePoint(x, y);
	}

	public void Offset(double dx, double dy)
	{
		x += dx;
		y += dy;
	}

	public void Transform(AffineTransform transform)
	{
		transform.rzy(x, y, out x, out y);
	}

	public object Clone()
	{
		return new MutablePoint(x, y);
	}
}
