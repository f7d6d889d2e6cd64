/// <summary>
/// Wraps an integer and exposes it raw, divided by 100, and passed through UnitConverter.alfk;
/// instances compare by that integer.
/// </summary>
internal class Angle
{
    private readonly int value;

    public Angle()
    {
    }

    public Angle(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }

    /// <summary>
    /// For example, 4500 gives 45.0; the parameterless constructor leaves the value at 0.
    /// </summary>
    public double GetFraction()
    {
        return GetValue() / 100d;
    }

    public double GetRadians()
    {
        return UnitConverter.alfk(GetFraction());
    }

    public bool Equals(Angle other)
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

        // The type check is exact, so an instance of a subclass never equals an Angle here.
        if (obj.GetType() != typeof (Angle))
        {
            return false;
        }

        return Equals((Angle)obj);
    }

    /// <summary>
    /// Returns the value itself, so equal instances share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return value;
    }
}
