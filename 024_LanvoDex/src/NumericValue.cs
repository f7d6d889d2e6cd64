/// <summary>
/// Holds one double, read with Value and replaced with SetValue.
/// </summary>
class NumericValue
{
    double number;

    public double Value()
    {
        return number;
    }

    public void SetValue(double value)
    {
        number = value;
    }
}
