/// <summary>
/// Wraps an int, 0 for the parameterless constructor. Fraction divides it by 100, e.g. 250 gives
/// 2.5, and ScaledValue passes that to AngleConverter.alef. Equality compares only the int.
/// Equals(object) also requires the argument's runtime type to be exactly StyleOptions, so a
/// subclass argument never matches. GetHashCode returns the int, consistent with that equality.
/// </summary>
internal class StyleOptions
{
    private readonly int value;

    public StyleOptions()
    {
    }

    public StyleOptions(int value)
    {
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public int RawValue()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Fraction()
    {
        return this.RawValue() / (double)100;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double ScaledValue()
    {
        return AngleConverter.alef(this.Fraction());
    }


    public bool Equals(StyleOptions other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        return other.value == this.value;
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
        if (obj.GetType() != typeof(StyleOptions))
        {
            return false;
        }
        return this.Equals((StyleOptions)obj);
    }

    public override int GetHashCode()
    {
        return this.value;
    }


}
