/*
 * Holds mutable scanning state: text fields, an item list and position counters, with Start set to
 * -1 by the constructor and Depth starting at 2.
 */
using System.Collections;

internal class ScanState
{
    #region Fields

    internal string Literal;
    internal string Expression;
    internal string Alias;

    internal ArrayList Items;

    internal int Position;
    internal int Start;
    internal int Length;
    internal int Depth = 2;

    #endregion

    #region Constructors

    internal ScanState()
    {
        Start = -1;
        Items = new ArrayList();
    }

    #endregion
}
