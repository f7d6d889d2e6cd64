/*
 * Orders SortablePair objects by Second, falling back to First when Second values match, for
 * non-generic IComparer sorting.
 */
namespace Y0
{
    using System.Collections;

    internal class PairComparer : IComparer
    {
        #region IComparer Members

        int IComparer.Compare(object A_0, object A_1)
        {
            int result = 0;
            int ascender1;
            int ascender2;
            int descender1;
            int descender2;

            // Both arguments must be SortablePair instances, or the casts fail before any
            // comparison.
            ascender1 = ((SortablePair)A_0).First;
            descender1 = ((SortablePair)A_0).Second;
            ascender2 = ((SortablePair)A_1).First;
            descender2 = ((SortablePair)A_1).Second;

            // For example, Second 3 against 5 gives -2, so the first pair sorts earlier, while an
            // equal Second 4 with First 7 against 2 gives 5.
            if (descender1 == descender2)
            {
                result = ascender1 - ascender2;
            }
            else
            {
                result = descender1 - descender2;
            }
            // Pairs with equal First and Second report 0.
            if (result == 0)
            {
                return 0;
            }
            return result;
        }

        #endregion
    }
}
