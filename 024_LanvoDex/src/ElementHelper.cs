/// <summary>
/// Orders ArrayLists of Element3 objects by one coordinate of the point each returns from
/// __n4e07408562bedb8b60ce05c1. SortAll and SortRange use the X comparer over the whole list or a
/// slice of it, and SortByY uses the Y comparer over the whole list. Both comparers throw
/// ArgumentException for any item that is not an Element3, null included.
/// </summary>
internal class ElementHelper {
    internal static void SortAll(System.Collections.ArrayList list) {
        SortRange(list, 0, list.Count);
    }

    internal static void SortRange(System.Collections.ArrayList list, int index, int count) {
        System.Collections.IComparer comparer = new ElementHelper.PointXComparer();
        // ArrayList.Sort is not stable, so elements with equal X may change their relative order;
        // index and count must describe a range inside the list.
        list.Sort(index, count, comparer);
    }

    internal static void SortByY(System.Collections.ArrayList list) {
        System.Collections.IComparer comparer = new ElementHelper.PointYComparer();
        list.Sort(comparer);
    }

    private class PointYComparer : System.Collections.IComparer {
        public int Compare(object x, object y) {
            // The starting value only feeds the exception message lookup; every path that returns
            // replaces it with -1, 0 or 1.
            int result = 16;
            Element3 first = x as Element3;
            Element3 second = y as Element3;
            if (first == null) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", result));
            }

            if (second == null) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", result));
            }

            // The sign of the float difference decides the order: Y values 2.5 and 4 give -1.5 and
            // so -1. A NaN difference is neither below nor above zero, so the two items count as
            // equal.
            float num = first.__n4e07408562bedb8b60ce05c1().Y - second.__n4e07408562bedb8b60ce05c1().Y;
            if (num < 0f) {
                result = -1;
            }
            else {
                result = ((!(num > 0f)) ? 0 : 1);
            }

            return result;
        }
    }

    private class PointXComparer : System.Collections.IComparer {
        public int Compare(object x, object y) {
            int result = 12;
            Element3 first = x as Element3;
            Element3 second = y as Element3;
            if (first == null) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", result));
            }

            if (second == null) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", result));
            }

            float num = first.__n4e07408562bedb8b60ce05c1().X - second.__n4e07408562bedb8b60ce05c1().X;
            if (!(num > 0f)) {
                result = ((!(num < 0f)) ? 0 : -1);
            }
            else {
                result = 1;
            }

            return result;
        }
    }
}
