/*
 * Pairs a source and a target CellFormat7 with a Hashtable lookup, all set by the constructor.
 */
using System.Collections;

internal class Bridge
{
    internal CellFormat7 Source = null;
    internal CellFormat7 Target = null;
    internal Hashtable Lookup = null;

    internal Bridge(CellFormat7 A_0, Hashtable A_1, CellFormat7 A_2)
    {
        this.Source = A_0;
        this.Lookup = A_1;
        this.Target = A_2;
    }
}
