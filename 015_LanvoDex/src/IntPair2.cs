/// <summary>
/// An immutable pair of ints with value equality. Equals(object) accepts only objects of exactly
/// this type, so subclasses never compare equal, and since == is not overloaded it still compares
/// references. The hash is second * 397 XOR first, so (1, 2) hashes to 794 ^ 1 = 795.
/// </summary>
internal class IntPair2
{
	private readonly int first;

	private readonly int second;

	public IntPair2(int first, int second)
	{
		this.second = second;
		this.first = first;
	}

	public int First
	{
		get
		{
			return first;
		}
	}

	public int Second
	{
		get
		{
			return second;
		}
	}

	public bool Equals(IntPair2 other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		return other.second == second && other.first == first;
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
		if (obj.GetType() != typeof(IntPair2))
		{
			return false;
		}
		return Equals((IntPair2)obj);
	}

	public override int GetHashCode()
	{
		return second * 397 ^ first;
	}
}
