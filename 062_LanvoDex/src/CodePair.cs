/// <summary>
/// Immutable pair of ints with value equality, used by KerningTable as the key for a left and right
/// code. Equals(object) accepts only the exact CodePair type, so a subclass instance never compares
/// equal.
/// </summary>
internal class CodePair
{
	private readonly int first;

	private readonly int second;

	public CodePair(int first, int second)
	{
		this.second = second;
		this.first = first;
	}

	public int First()
	{
		return first;
	}

	public int Second()
	{
		return second;
	}

	public bool Equals(CodePair other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (other.second != second)
		{
			return false;
		}
		return other.first == first;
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
		if (obj.GetType() != typeof(CodePair))
		{
			return false;
		}
		return Equals((CodePair)obj);
	}

	public override int GetHashCode()
	{
		// For first 3 and second 1 the hash is 397 XOR 3, which is 398.
		return second * 397 ^ first;
	}
}
