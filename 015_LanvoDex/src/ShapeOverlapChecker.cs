/*
 * Treats two layout elements as overlapping only when both geometry tests pass and laying out
 * their combined bounds finds nothing for which AnyOfType holds.
 */
using System.Drawing;

internal class ShapeOverlapChecker
{
    internal static bool AreOverlapping(LayoutElement first, LayoutElement second, TextFlowLayout layout)
    {
        bool flag = GeometryComparer.IsCompatible(first, second) & GeometryComparer.OverlapsHorizontally(first, second);
        if (!flag)
        {
            return flag;
        }
        ElementCollection3 found = layout.Layout(RectangleF.Union(first.Bounds(), second.Bounds()));
        return flag && !found.AnyOfType();
    }
}
