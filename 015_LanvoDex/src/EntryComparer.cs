/// <summary>
/// Sorts aei items ascending by ᜇ(), breaking ties descending by ᜆ() as a short, but returns zero
/// whenever the first item's ᜆ() is zero.
/// </summary>
internal class EntryComparer : System.Collections.IComparer {
    int System.Collections.IComparer.Compare(object x, object y) {
        aei first;
        aei second;
        first = x as aei;
        second = y as aei;
        if (first.ᜇ() != second.ᜇ())
            return (int)first.ᜇ() - (int)second.ᜇ();
        else
            if ((short)first.ᜆ() != 0)
            return (short)second.ᜆ() - (short)first.ᜆ();
        else
            return 0;
    }
}
