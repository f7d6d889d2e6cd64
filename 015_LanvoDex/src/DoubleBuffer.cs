/*
 * Wraps a double array in a property whose getter and setter pass the same reference straight
 * through.
 */
using System.Diagnostics.CodeAnalysis;

class DoubleBuffer
{
    #region Variables
    double[] values;
    #endregion

    #region Property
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
    #endregion
}
