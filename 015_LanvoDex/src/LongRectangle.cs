/*
 * A plain holder of four public long edges, Left, Bottom, Right and Top, which the constructor
 * leaves at zero.
 */
using System.Diagnostics.CodeAnalysis;

class LongRectangle
{
    #region Variables
    public long Left;
    public long Bottom;
    public long Right;
    public long Top;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public LongRectangle()
    {
    }

    #endregion
}
