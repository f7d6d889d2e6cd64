/// <summary>
/// Keeps two Measurement values, both starting at 0.0, with get and set access. Duplicate makes a
/// new pair and sets it to this pair's two values.
/// </summary>
internal class PointPair
{
	private Measurement firstPoint = new Measurement(0.0);

	private Measurement secondPoint = new Measurement(0.0);

	[System.Runtime.CompilerServices.SpecialName]
	public Measurement GetFirstPoint()
	{
		return firstPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFirstPoint(Measurement value)
	{
		firstPoint = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Measurement GetSecondPoint()
	{
		return secondPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondPoint(Measurement value)
	{
		secondPoint = value;
	}

	public PointPair Duplicate()
	{
		// The new pair is given the values the two getters return, assigned second then first.
		PointPair copy = new PointPair();
		copy.SetSecondPoint(GetSecondPoint());
		copy.SetFirstPoint(GetFirstPoint());
		return copy;
	}
}
