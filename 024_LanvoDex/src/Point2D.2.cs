/// <summary>
/// Mutable 2D point whose coordinates change in place through the setters, Offset and Transform,
/// with an optional ResourceCollection parent.
/// </summary>
class Point2D : Element3
{
	private double x;

	private double y;

	private ResourceCollection parent;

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

	public ResourceCollection Parent()
	{
		return parent;
	}

	public void Parent(ResourceCollection value)
	{
		parent = value;
	}

	/// <summary>
	/// Copy and Clone carry over the coordinates but not the parent.
	/// </summary>
	public Element3 Copy()
	{
		return new Point2D(x, y);
	}

	public void Offset(double dx, double dy)
	{
		x += dx;
		y += dy;
	}

	public void Transform(BindingOptions options)
	{
		// uik gets the current x and y by value and writes its results back into the same fields.
		options.uik(x, y, out x, out y);
	}

	public Point2D(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public object Clone()
	{
		return new Point2D(x, y);
	}
}
