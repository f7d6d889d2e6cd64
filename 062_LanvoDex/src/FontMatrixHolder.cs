/// <summary>
/// Holds a settable array of doubles in Values, stored as given without copying or checks.
/// </summary>
internal class FontMatrixHolder
{
    private double[] values;

    public double[] Values
    {
        get
        {
            return values;
        }

        set
        {
            values = value;
        }
    }

    public FontMatrixHolder()
    {
    }
}
