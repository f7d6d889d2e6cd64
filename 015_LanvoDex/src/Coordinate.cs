/// <summary>
/// An immutable pair of integers with value equality. Equals accepts only the exact Coordinate
/// type, so subclass instances never compare equal. The hash is y * 397 ^ x; for example, (x 1, y
/// 2) gives 794 ^ 1 = 795.
/// </summary>
internal class Coordinate
{
	private readonly int x;

	private readonly int y;

	public Coordinate(int x, int y)
	{
		this.y = y;
		this.x = x;
	}

	public int X()
	{
		return x;
	}

	public int Y()
	{
		return y;
	}

	public bool IsEqualTo(Coordinate other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (other.y != y)
		{
			return false;
		}
		return other.x == x;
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
		if (obj.GetType() != typeof(Coordinate))
		{
			return false;
		}
		return IsEqualTo((Coordinate)obj);
	}

	public override int GetHashCode()
	{
		return y * 397 ^ x;
	}
}
