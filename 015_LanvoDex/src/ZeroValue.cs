/// <summary>
/// Wraps a mutable int and compares instances by that number. Zero is a shared instance that starts
/// at 0. Equals, GetHashCode and both operators depend only on the stored value, so any call to
/// SetValue also changes equality and hashing.
/// </summary>
internal class ZeroValue : ValueBase
{
    public static ZeroValue Zero = new ZeroValue(0);

    private int value;

    public ZeroValue(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }

    public void SetValue(int value)
    {
        this.value = value;
    }

    public override string ToString()
    {
        return value.ToString();
    }

    public override bool Equals(object obj)
    {
        var other = obj as ZeroValue;

        if ((object)other != null)
            return value == other.value;

        return false;
    }

    /// <summary>
    /// The right operand is typed as object, so comparing with anything other than a ZeroValue
    /// gives false. A null left side equals only a null right side.
    /// </summary>
    public static bool operator ==(ZeroValue left, object right)
    {
        if ((object)left == null)
            return right == null;

        return left.Equals(right);
    }

    public static bool operator !=(ZeroValue left, object right)
    {
        if ((object)left == null)
            return right != null;

        return !left.Equals(right);
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }
}
