/*
 * Holds copies of X and Y value arrays plus a minimum and maximum, and tests whether a value falls
 * inside any interval those arrays describe. Each array is read as consecutive pairs, and each
 * pair is an interval in either order, widened on both sides by the tolerance from
 * FontMetrics2.Instance().
 */
using System.Runtime;
using System.Drawing.Drawing2D;

internal class SampleSet
    : SampleSetBase
{
    private double[] xValues;

    private double[] yValues;

    private double minimum;

    private double maximum;

    /// <summary>
    /// The arrays are cloned, so later changes to the caller's arrays do not reach this set; a null
    /// argument leaves its field null.
    /// </summary>
    public SampleSet(double[] A_0, double[] A_1, double A_2, double A_3)
    {
        if (A_0 != null)
        {
            this.xValues = (double[])A_0.Clone();
        }
        if (A_1 != null)
        {
            this.yValues = (double[])A_1.Clone();
        }
        this.minimum = A_2;
        this.maximum = A_3;
    }

    public double[] XValues()
    {
        return this.xValues;
    }

    public double[] YValues()
    {
        return this.yValues;
    }

    public double Minimum()
    {
        return this.minimum;
    }

    public double Maximum()
    {
        return this.maximum;
    }

    /// <summary>
    /// Needs both arrays non-null and of even length, because each step reads index i + 1. For
    /// example, the pair {5, 2} with value 3 fails the first test but passes the second, since 3
    /// &lt;= 5 + t and 3 &gt;= 2 - t, so the method returns true.
    /// </summary>
    public bool ContainsValue(double A_0)
    {
        for (int i = 0; i < this.xValues.Length; i += 2)
        {
            if (A_0 >= this.xValues[i] - FontMetrics2.Instance().Tolerance() &&
                A_0 <= this.xValues[i + 1] + FontMetrics2.Instance().Tolerance())
            {
                return true;
            }
            if (A_0 <= this.xValues[i] + FontMetrics2.Instance().Tolerance() &&
                A_0 >= this.xValues[i + 1] - FontMetrics2.Instance().Tolerance())
            {
                return true;
            }
        }
        for (int j = 0; j < this.yValues.Length; j += 2)
        {
            if (A_0 >= this.yValues[j] - FontMetrics2.Instance().Tolerance() &&
                A_0 <= this.yValues[j + 1] + FontMetrics2.Instance().Tolerance())
            {
                return true;
            }
            if (A_0 <= this.yValues[j] + FontMetrics2.Instance().Tolerance() &&
                A_0 >= this.yValues[j + 1] - FontMetrics2.Instance().Tolerance())
            {
                return true;
            }
        }
        return false;
    }

    public double Identity(double A_0)
    {
        return A_0;
    }
}
