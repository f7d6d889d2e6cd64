/// <summary>
/// Stores an integer percentage with equality by value. Fraction divides it by 100, and Angle
/// passes that fraction to Units.PointsToEmus.
/// </summary>
internal class Percent
{
    private readonly int value;

    public Percent()
    {
    }

    public Percent(int source)
    {
        value = source;
    }

    public int Value
    {
        get
        {
            return value;
        }
    }

    public double Fraction
    {
        get
        {
            // For example, Value 25 gives 0.25. The parameterless constructor leaves Value at 0.
            return Value / 100.0;
        }
    }

    public double Angle
    {
        get
        {
            return Units.PointsToEmus(Fraction);
        }
    }

    public bool Equals(Percent A_0)
    {
        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }

        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }

        return A_0.value == value;
    }

    public override bool Equals(object A_0)
    {
        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }

        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }

        // The type must match exactly, so an instance of a derived type never equals a Percent
        // through this overload.
        if (A_0.GetType() != typeof(Percent))
        {
            return false;
        }

        return Equals((Percent)A_0);
    }

    public override int GetHashCode()
    {
        // The stored integer serves as its own hash, which is consistent with equality by value.
        return value;
    }
}
