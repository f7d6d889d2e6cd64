/*
 * Holds a name and an integer index, built either by parsing a two-field line or from a name that
 * CMapRegistry must map to a nonzero first code.
 */
using System;
using LanvoDex.Actions;

internal class NameIndexPair
{
    private string name;

    private int index;

    public NameIndexPair(string A_0)
    {
        int symbol = 5;
        // Any split other than two parts, such as "a b c" or a doubled space, throws; a
        // non-numeric second field makes int.Parse throw.
        string[] array = A_0.Split(' ');
        if (array.Length != 2)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("", symbol), A_0));
        }
        SetName(array[0]);
        SetIndex(int.Parse(array[1]));
    }

    public NameIndexPair(string A_0, int A_1)
    {
        int symbol = 1;
        SetName(A_0);
        if (GetFirstValue() == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", symbol));
        }
        SetIndex(A_1);
    }

    public string GetName()
    {
        return name;
    }

    private void SetName(string A_0)
    {
        name = A_0;
    }

    public int GetIndex()
    {
        return index;
    }

    private void SetIndex(int A_0)
    {
        index = A_0;
    }

    public bool HasMultipleValues()
    {
        return GetValues().Length > 1;
    }

    public int GetFirstValue()
    {
        return GetValues()[0];
    }

    /// <summary>
    /// Codes are looked up again on every call rather than stored.
    /// </summary>
    public int[] GetValues()
    {
        return CMapRegistry.LookupCodes(GetName());
    }
}
