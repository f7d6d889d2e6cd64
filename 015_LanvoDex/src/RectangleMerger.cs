/*
 * Decides whether two layout nodes may merge. Both Geometry2 checks must pass, and ᜁ() must return
 * false on the layout's selection over their combined bounds.
 */
using System.Linq;
using System.Drawing;
internal  class RectangleMerger
{
  internal static bool CanMerge( LayoutNode first, LayoutNode second, TextLayout layout)
  {
    bool flag = Geometry2.ᜄ( first, second);
    // The non-short-circuit &= still calls ᜆ when ᜄ is false. Only the layout query is skipped in
    // that case.
    flag &= Geometry2.ᜆ( first, second);
    if (flag)
    {
      sprᤪ intersecting = layout.SelectIntersecting( RectangleF.Union( first.Bounds, second.Bounds));
      flag &= !intersecting.ᜁ();
    }
    return flag;
  }
}
