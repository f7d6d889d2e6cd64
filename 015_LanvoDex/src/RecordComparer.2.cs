/*
 * Sorts XrefEntry objects by mia() ascending and breaks ties by mid() descending, both compared as
 * numbers.
 */
using System.Collections;

internal class RecordComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        XrefEntry first = x as XrefEntry;
        XrefEntry second = y as XrefEntry;
        if (first.mia() == second.mia())
        {
            // Ties where first.mid() is 0 count as equal.
            if ((short)first.mid() == 0)
            {
                return 0;
            }
            return (short)second.mid() - (short)first.mid();
        }
        return (int)first.mia() - (int)second.mia();
    }
}
