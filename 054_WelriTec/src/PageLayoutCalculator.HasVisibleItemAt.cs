// Written from its callers for the table cell layouter (TableLayoutEngine.ComputeTableWidth LayoutRowCells): the floating-shape
// overlap test without an owner, the two-argument overload the other page rendering keeps (SectionPager.HasVisibleRegion(bounds,
// isActive)) beside the owner-checked HasVisibleItemAt of PageLayoutCalculator.FindTopLayoutItem.
using System.Drawing;

internal partial class PageLayoutCalculator
{
    internal bool HasVisibleItemAt(RectangleF bounds, bool enabled)
    {
        bool flag = false;
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (this.FloatingShapes.Count > 0)
        {
            this.FloatingShapes.SortShapes();
            foreach (WrapShape r in this.FloatingShapes)
            {
                using (Region region = r.ClipRegion.Clone())
                {
                    region.Intersect(bounds);
                    if (region.IsVisible(bounds) && r.IsEnabled == enabled)
                    {
                        flag = true;
                        break;
                    }
                }
            }
        }
        return flag;
    }
}
