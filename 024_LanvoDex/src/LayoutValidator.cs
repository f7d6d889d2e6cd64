/// <summary>
/// Two elements pass only when GeometryHelper finds similar font sizes and horizontal overlap, and
/// then the sequence that stream.ljh returns for the union of both __ne7f6c011776e8db7cd330b54
/// rectangles must not satisfy akei.
/// </summary>
internal class LayoutValidator
{
    internal static bool IsRegionFree(ElementBase3 first, ElementBase3 second, ContentStream2 stream)
    {
        bool isFree;
        isFree = GeometryHelper.HasSimilarFontSize(first, second) && GeometryHelper.OverlapsHorizontally(first, second);
        if (isFree)
        {
            ElementSequence2 between = stream.ljh(System.Drawing.RectangleF.Union(first.__ne7f6c011776e8db7cd330b54(), second.__ne7f6c011776e8db7cd330b54
                ()));
            isFree = isFree && (!between.akei());
        }
        return isFree;
    }
}
