/*
 * Scales a color's HSV value by the filter's factor and keeps the original alpha.
 */
using System.Windows;

internal class ScaleColorFilter : ColorFilter
{
    public override ColorValue Scale(ColorValue color)
    {
        HsvColor hsvColor = new HsvColor(color);
        // Only the value channel is multiplied here.
        hsvColor.SetValue(hsvColor.GetValue() * GetFactor().GetValue());
        return new ColorValue(color.GetAlpha(), hsvColor.ToColor());
    }

    protected override ColorFilter Create()
    {
        return new ScaleColorFilter();
    }
}
