/*
 * Orders SortableEntry objects by ascending Line, and by descending Offset within the same line.
 */
using System.Collections;

/*
Compare entries.
*/
class SortKeyComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        SortableEntry rx = x as SortableEntry;
        SortableEntry ry = y as SortableEntry;
        if ((int)rx.Line == (int)ry.Line)
        {
            if ((short)rx.Offset == 0)
            {
                return 0;
            }
            // For example, x.Offset 3 and y.Offset 5 give 2, so x sorts after y.
            return ((short)ry.Offset - (short)rx.Offset);
        }
        else
        {
            return ((int)rx.Line - (int)ry.Line);
        }
    }
}
