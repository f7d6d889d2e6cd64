/*
 * Sorts ColorEntry items in ascending GetOrder and, within equal order, by GetPriority read as a
 * 16-bit value, with higher priorities placed first.
 */
using System.Collections;

internal class ItemComparer : IComparer
{
    public ItemComparer()
    {
    }

    int IComparer.Compare(object x, object y)
    {
        ColorEntry first = x as ColorEntry;
        ColorEntry second = y as ColorEntry;

        if (first.GetOrder() == second.GetOrder())
        {
            if ((short)first.GetPriority() == 0)
            {
                return 0;
            }
            return (short)second.GetPriority() - (short)first.GetPriority();
        }
        return (int)first.GetOrder() - (int)second.GetOrder();
    }
}
