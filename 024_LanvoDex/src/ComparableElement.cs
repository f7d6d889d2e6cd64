/*
 * Gives elements value equality. Two ElementIdentity objects are equal when their Value matches,
 * and two CharWrapper objects are equal when their uis() results match.
 */
#region

using System;

#endregion

internal abstract class ComparableElement
{
	public abstract override string ToString();

	public static bool operator ==(ComparableElement left, object right)
	{
		// The cast to object bypasses this overloaded operator, which would otherwise call itself.
		// A null left equals only a null right.
		if ((object)left == null)
		{
			return right == null;
		}

		return left.Equals(right);
	}

	public static bool operator !=(ComparableElement left, object right)
	{
		if ((object)left == null)
		{
			return right != null;
		}

		return !left.Equals(right);
	}

	public override bool Equals(object other)
	{
		var thisIdentity = this as ElementIdentity;
		var otherIdentity = other as ElementIdentity;
		if ((object)thisIdentity != null && (object)otherIdentity != null)
			return thisIdentity.Value == otherIdentity.Value;

		var thisChar = this as CharWrapper;
		var otherChar = other as CharWrapper;
		if ((object)thisChar != null && (object)otherChar != null)
			return thisChar.uis() == otherChar.uis();

		// Any other pairing of types compares unequal.
		return false;
	}
}
