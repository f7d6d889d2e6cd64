/*
 * Immutable key made of a name, a NameScope and an exactness flag. Equality and hashing cover all
 * three fields, so two keys built from equal parts compare and hash alike.
 */
using System;

internal class CacheKey : IEquatable<CacheKey>
{
	private readonly bool isExact;

	private readonly string name;

	private readonly NameScope target;

	public CacheKey(string name, NameScope target, bool isExact)
	{
		// Both name and target must be non-null, and each failure throws ArgumentNullException;
		// isExact has no restriction.
		if (name == null)
		{
			string paramName = string.Empty;
			int num = 18;
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(paramName, num));
		}
		if (target == null)
		{
			string paramName2 = string.Empty;
			int num2 = 18;
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(paramName2, num2));
		}
		this.name = name;
		this.isExact = isExact;
		this.target = target;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return this.name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NameScope Target()
	{
		return this.target;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsExact()
	{
		return this.isExact;
	}

	public override int GetHashCode()
	{
		int num = this.isExact.GetHashCode();
		// Each step multiplies the running value by 397 and XORs in the next field's hash. For
		// example, isExact true starts at 1, so the second value is 397 XOR the name hash.
		num = (num * 397 ^ ((this.name != null) ? this.name.GetHashCode() : 0));
		return num * 397 ^ ((this.target != null) ? this.target.GetHashCode() : 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsSameKey(CacheKey left, CacheKey right)
	{
		// object.Equals returns true for two nulls and false when only one is null; otherwise it
		// calls the Equals override below.
		return object.Equals(left, right);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotSameKey(CacheKey left, CacheKey right)
	{
		return !object.Equals(left, right);
	}

	public bool Equals(CacheKey other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		bool exact = this.isExact;
		if (exact.Equals(other.isExact))
		{
			// Names compare ordinally and case-sensitively, while the target is compared through
			// NameScope's own Equals.
			if (string.Equals(this.name, other.name))
			{
				return object.Equals(this.target, other.target);
			}
			return false;
		}
		return false;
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
		// Because the exact runtime type is required, an instance of a derived class never equals
		// a plain CacheKey.
		if (obj.GetType() != this.GetType())
		{
			return false;
		}
		return this.Equals((CacheKey)obj);
	}
}
