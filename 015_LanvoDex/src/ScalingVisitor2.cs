/*
 * Scales layout measurements by a factor fixed at construction. The first overload takes the
 * largest of one setting value across the sequence's columns and multiplies it by the factor, so
 * values 3 and 5 with factor 2 give 10. The second copies three values from a box into a new
 * LayoutBox2, each multiplied by the factor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Drawing2D;

internal class ScalingVisitor2 : IMetricProvider
{
    private readonly double scale;
    public ScalingVisitor2(double factor)
    {
        scale = factor;
    }
    public double __n5feceb66ffc86f38d952786c(ItemSequence items)
    {
        // Starting at 0 means an empty sequence, or one whose values are all negative, gives 0.
        double width = 0;
        IPropertyOwner[] columns = items.__nd4735e3a265e16eee03f5971();
        foreach (IPropertyOwner column in columns)
        {
            if (width < column.Settings().__n7902699be42c8a8e46fbbb45().wcu())
            {
                width = column.Settings().__n7902699be42c8a8e46fbbb45().wcu();
            }
        }
        return width * scale;
    }

    /// <summary>
    /// Returns a new box and leaves the input box unchanged.
    /// </summary>
    public IRectangle4 __n5feceb66ffc86f38d952786c(IRectangle4 box)
    {
        LayoutBox2 result = new LayoutBox2();
        result.__nef2d127de37b942baad06145(box.Left() * scale);
        result.__ne7f6c011776e8db7cd330b54(box.Right() * scale);
        result.agwe(box.__nef2d127de37b942baad06145() * scale);
        return result;
    }
}
