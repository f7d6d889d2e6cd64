/// <summary>
/// Shifts a color additively: it adds iaa().afbr() to the buffered value from afuj, stores the sum
/// through afuh, and rebuilds the color with its original ycd(). The parameterless override returns
/// a fresh filter.
/// </summary>
internal class AdditiveColorFilter : ColorFilter2
{
    public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue color)
    {
        CoordinateBuffer buffer = new CoordinateBuffer(color);
        buffer.afuh(buffer.afuj() + iaa().afbr());
        return new ColorValue(color.ycd(), buffer.afui());
    }

    protected override ColorFilter2 __n5feceb66ffc86f38d952786c()
    {
        return new AdditiveColorFilter();
    }
}
