/// <summary>
/// Wraps a mutable int as an identity value compared by value: Equals and GetHashCode both use the
/// stored number, and IsEqualTo/IsNotEqualTo treat two nulls as equal. Zero is one shared instance
/// for 0, and because Value has a setter, a change to it is seen everywhere Zero is used.
/// </summary>
internal class ElementIdentity : ComparableElement
{
	public static ElementIdentity Zero;

	private int number;

	public ElementIdentity(int value)
	{
		number = value;
	}

	public int Value
	{
		get
		{
			return number;
		}
		set
		{
			number = value;
		}
	}

	public override string ToString()
	{
		return number.ToString();
	}

	public override bool Equals(object obj)
	{
		ElementIdentity other = obj as ElementIdentity;
		if (other != null)
		{
			return number == other.number;
		}
		return false;
	}

	public static bool IsEqualTo(ElementIdentity left, object right)
	{
		if (left == null)
		{
			return right == null;
		}
		return left.Equals(right);
	}

	public static bool IsNotEqualTo(ElementIdentity left, object right)
	{
		if (left == null)
		{
			return right != null;
		}
		return !left.Equals(right);
	}

	public override int GetHashCode()
	{
		return number.GetHashCode();
	}

	static ElementIdentity()
	{
		Zero = new ElementIdentity(0);
	}
}
