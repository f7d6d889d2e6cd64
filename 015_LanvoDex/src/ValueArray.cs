/*
 * Holds a double array, stored and returned by reference without copying.
 */
using LanvoDex.Actions;

internal class ValueArray
{
    private double[] values;

    public double[] GetValues()
    {
        return values;
    }

    public void SetValues(double[] newValues)
    {
        values = newValues;
    }
}
