/// <summary>
/// Makes a ColorAdjuster from a color, adds iaw().afbz() to its afur value and builds a new
/// BrushColor from the result.
/// </summary>
internal class PointTransformer : TransformBase
{
    public override BrushColor __n5feceb66ffc86f38d952786c(BrushColor color)
    {
        ColorAdjuster colorAdjuster = new ColorAdjuster(color);
        colorAdjuster.afup(colorAdjuster.afur() + iaw().afbz());

        return new BrushColor(color.ycu(), colorAdjuster.afuq());
    }


    protected override TransformBase __n5feceb66ffc86f38d952786c()
    {
        return new PointTransformer();
    }
}
