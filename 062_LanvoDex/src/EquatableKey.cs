/*
 * An abstract key base that gives value equality to two subclass kinds. IntBox keys compare by
 * Value2 and StringKey keys by Value, and any mixed pairing is unequal. Both operators check the
 * left side for null before calling Equals.
 */
using System;

internal abstract class EquatableKey
{
    public abstract override string ToString();

    public static bool operator ==(EquatableKey left, object right)
    {
        if (ReferenceEquals(left, null))
        {
            return right == null;
        }
        return left.Equals(right);
    }

    public static bool operator !=(EquatableKey left, object right)
    {
        if (ReferenceEquals(left, null))
        {
            return right != null;
        }
        return !left.Equals(right);
    }

    public override bool Equals(object other)
    {
        IntBox thisBox = this as IntBox;
        IntBox otherBox = other as IntBox;
        // For example, two IntBox keys with Value2 7 are equal, while an IntBox paired with a
        // StringKey fails both tests and returns false.
        if (!ReferenceEquals(otherBox, null) && !ReferenceEquals(thisBox, null))
        {
            return thisBox.Value2 == otherBox.Value2;
        }
        StringKey thisKey = this as StringKey;
        StringKey otherKey = other as StringKey;
        if (ReferenceEquals(thisKey, null) || ReferenceEquals(otherKey, null))
        {
            return false;
        }
        return thisKey.Value == otherKey.Value;
    }
}
