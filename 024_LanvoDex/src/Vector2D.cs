/// <summary>
/// Represents a mutable 2D point with x and y coordinates and an optional owning Canvas2. Translate
/// shifts the point in place, and Transform hands both coordinates to the transformer, which writes
/// them back. Duplicate and Clone build new points from the coordinates alone.
/// </summary>
internal class Vector2D : Geometry
{
	private double x;

	private double y;

	private Canvas2 owner;

	[System.Runtime.CompilerServices.SpecialName]
	public double GetX()
	{
		return x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetX(double value)
	{
		x = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetY()
	{
		return y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetY(double value)
	{
		y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Canvas2 GetOwner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOwner(Canvas2 value)
	{
		owner = value;
	}

	public Geometry Duplicate()
	{
		// Only the coordinates are copied, so the copy's owner stays at its default of null.
		return new Vector2D(x, y);
	}

	public void Translate(double dx, double dy)
	{
		x += dx;
		y += dy;
	}

	public void Transform(ITransformer transformer)
	{
		// The out arguments target the fields directly, so the transformer's results overwrite x
		// and y in place.
		transformer.sds(x, y, out x, out y);
	}

	public Vector2D(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	public object Clone()
	{
		return new Vector2D(x, y);
	}
}
