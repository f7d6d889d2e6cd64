/// <summary>
///     An integer percentage value.
/// </summary>
internal class Percentage2
{
    private readonly int _value;

    /// <summary>
    /// Leaves the value at zero, so Fraction is 0 and the instance equals any other Percentage2
    /// holding 0.
    /// </summary>
    public Percentage2()
    {
    }

    public Percentage2(int value)
    {
        this._value = value;
    }

    public int Value
    {
        get { return this._value; }
    }

    public double Fraction
    {
        // Dividing by a double literal avoids integer division: a value of 25 gives 0.25, and 150
        // gives 1.5.
        get { return this.Value / 100d; }
    }

    public double Radians
    {
        get { return UnitConverter.PointsToEmuRounded(this.Fraction); }
    }

    public bool Equals(Percentage2 other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return other._value == this._value;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The exact type check means an instance of a derived type never compares equal, even when
        // it holds the same value.
        if (obj.GetType() != typeof(Percentage2))
        {
            return false;
        }
        return this.Equals((Percentage2) obj);
    }

    public override int GetHashCode()
    {
        // Returns the stored value itself, so any two equal instances share a hash code.
        return this._value;
    }
}
