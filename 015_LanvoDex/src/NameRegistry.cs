/*
 * Keeps one empty Hashtable for each default key, stored in Tables under that key's name; the
 * static constructor fills DefaultKeys with three names before any instance is built.
 */
using System.Collections;

internal class NameRegistry
{
    public static ArrayList DefaultKeys;

    public Hashtable Tables;

    internal float LeftOffset;

    public float Scale;

    internal float TopOffset;

    internal float BottomOffset;

    public NameRegistry()
    {
        Tables = new Hashtable();
        // A duplicate name in DefaultKeys would make Hashtable.Add throw.
        foreach (string element in DefaultKeys)
        {
            Tables.Add(element, new Hashtable());
        }
    }

    static NameRegistry()
    {
        DefaultKeys = new ArrayList(
                                    new string[]
                                    {
                                        "Drawing",
                                        "DrawingHF", "OfficeDrawingTextBox"
                                    });
    }
}
