/// <summary>
/// Inverts red, green and blue by subtracting each from 255 and keeps alpha, so red 200 becomes 55;
/// CreateInstance returns a fresh inverter.
/// </summary>
class ColorInverter : ColorFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.GetAlpha(),
         255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    public override ColorTransformResult CreateInstance()
    {
        return new ColorInverter();
    }
}
