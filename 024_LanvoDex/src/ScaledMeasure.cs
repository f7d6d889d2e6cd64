/// <summary>
/// Multiplies measures by the scale fixed at construction: a value taken as the largest
/// Bottom().zal() among the items, and the three values of a box copied into a new LayoutItemList.
/// </summary>
internal class ScaledMeasure : IMeasureVisitor
{
    private readonly double scale;

    public ScaledMeasure(double scale)
    {
        this.scale = scale;
    }

    public double __n5feceb66ffc86f38d952786c(IMeasurable measurable)
    {
        // Because the maximum starts from 0, an empty item list or all-negative bottoms give 0.
        // For example, bottoms 2, 5 and 3 with scale 2 give 10.
        double num = 0d;
        foreach (IContextProvider current in measurable.GetItems())
        {
            if (num < current.GetAnchoring().Bottom().zal())
            {
                num = current.GetAnchoring().Bottom().zal();
            }
        }
        return num * this.scale;
    }

    public IBoundingBox __n5feceb66ffc86f38d952786c(IBoundingBox box)
    {
        LayoutItemList result = new LayoutItemList();
        result.alev(box.Left() * this.scale);
        result.__nef2d127de37b942baad06145(box.Right() * this.scale);
        result.alew(box.__nef2d127de37b942baad06145() * this.scale);
        return result;
    }
}
