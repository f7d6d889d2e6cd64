/// <summary>
/// Wraps a double array; Values and aiia both return the stored reference.
/// </summary>
internal class NumericArrayHolder
{
    private double[] m_values;

    public NumericArrayHolder()
    {
    }

    public double[] Values
    {
        get { return m_values; }
        set { m_values = value; }
    }

    public double[] aiia() { return Values; }
}
