/// <summary>
/// Holds a whole-number percentage, which is 0 when the parameterless constructor is used. Fraction
/// divides by 100, so 25 gives 0.25, and Radians passes that fraction to UnitConverter.ToRadians.
/// Equality compares the stored value and requires the exact runtime type. The hash is the value
/// itself, which matches equality.
/// </summary>
internal class Percentage2
{
	private readonly int value;

	public Percentage2()
	{
	}

	public Percentage2(int value)
	{
		this.value = value;
	}

	public int Whole
	{
		get
		{
			return value;
		}
	}

	public double Fraction
	{
		get
		{
			return Whole / 100.0;
		}
	}

	public double Radians
	{
		get
		{
			return UnitConverter.ToRadians(Fraction);
		}
	}

	public bool Equals(Percentage2 other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		return other.value == value;
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		if (obj.GetType() != typeof(Percentage2))
		{
			return false;
		}
		return Equals((Percentage2)obj);
	}

	public override int GetHashCode()
	{
		return value;
	}
}
