/*
 * Orders FrameInfo objects by ascending Id for non-generic sorting.
 */
using System;

internal class ItemComparer : System.Collections.IComparer
{
    int System.Collections.IComparer.Compare(object A_0, object A_1)
    {
        return ((FrameInfo)A_0).Id.CompareTo(((FrameInfo)A_1).Id);
    }
}
