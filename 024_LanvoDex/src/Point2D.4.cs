/// <summary>
/// Mutable 2D point carrying a Node tag. Translate shifts it in place, and ApplyTransform writes
/// the transformed coordinates back into x and y. Duplicate and Clone both build a new point from x
/// and y without the tag.
/// </summary>
internal class Point2D : PointBase
{
	private double x;

	private double y;

	private Node tag;

	public Point2D(double A_0, double A_1)
	{
		x = A_0;
		y = A_1;
	}

	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	public Node Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public PointBase Duplicate()
	{
		return new Point2D(x, y);
	}

	public void Translate(double A_0, double A_1)
	{
		x += A_0;
		y += A_1;
	}

	public void ApplyTransform(Transform2 A_0)
	{
		A_0.Apply(x, y, out x, out y);
	}

	public object Clone()
	{
		return new Point2D(x, y);
	}
}
