/*
 * Chart point with value type None that carries a spacing and an enabled flag. It has an empty
 * name and never reports itself empty; the two-argument constructor creates it enabled.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal partial class SpacedItem : ChartPoint
{
    public SpacedItem(int index, float spacing) : this(index, spacing, true)
    {
    }

    public SpacedItem(int index, float spacing, bool enabled) : base(index, DmlChartValueType.None)
    {
        wap = spacing;
        waq = enabled;
    }

    internal override string Name()
    {
        return "";
    }

    /// <summary>
    /// Returns the spacing given at construction.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c()
    {
        return wap;
    }

    internal override bool IsEmpty()
    {
        return false;
    }

    /// <summary>
    /// Returns the enabled flag given at construction.
    /// </summary>
    internal override bool __nef2d127de37b942baad06145()
    {
        return waq;
    }
}
