/*
 * Works out two horizontal positions for a text layout placed inside an extent and hands them out
 * in a fixed order: __n5feceb66ffc86f38d952786c returns the far edge on its first call and the
 * near edge on every later call, since isFirst is never set back to true.
 */
using System.Runtime.CompilerServices;

internal class AxisEdgeLayout : WidthProvider
{
    private readonly double farEdge;
    private readonly double nearEdge;
    private bool isFirst = true;

    public AxisEdgeLayout(ITextLayout layout, double extent)
    {
        // The near edge is the extent minus the height minus the baseline; for example, extent
        // 100, height 10 and baseline 2 give 88.
        this.nearEdge = ((extent - layout.Height()) - layout.Baseline());
        // A width of zero or more puts the far edge that width below the near edge (88 - 30 = 58);
        // a negative width adds the height instead (88 + 10 = 98).
        if (layout.Width() >= 0.0)
        {
            this.farEdge = this.nearEdge - layout.Width();
            return;
        }
        this.farEdge = this.nearEdge + layout.Height();
    }

    [SpecialName]
    public double FarEdge()
    {
        return this.farEdge;
    }

    [SpecialName]
    public double NearEdge()
    {
        return this.nearEdge;
    }

    public double __n5feceb66ffc86f38d952786c()
    {
        if (this.isFirst)
        {
            this.isFirst = false;
            return this.FarEdge();
        }
        return this.NearEdge();
    }
}
