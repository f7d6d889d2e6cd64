/*
 * Gives the base record one static table of four int code pairs, built once and shared by all
 * instances.
 */
using System.Collections;

internal class SymbolEncodingMap : TableRecord
{
    private static readonly Hashtable map;

    static SymbolEncodingMap()
    {
        SymbolEncodingMap.map = new Hashtable();
        // Keys and values are boxed ints, so lookups must use int keys to match.
        SymbolEncodingMap.map.Add(61623, 8226);
        SymbolEncodingMap.map.Add(0, 32);
        SymbolEncodingMap.map.Add(8899, 8746);
        SymbolEncodingMap.map.Add(8901, 8729);
    }

    public SymbolEncodingMap() : 
            base(SymbolEncodingMap.map)
    {
    }
}
