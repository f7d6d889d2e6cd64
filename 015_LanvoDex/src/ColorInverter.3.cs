/// <summary>
/// Inverts red, green and blue by subtracting each from 255 and keeps alpha unchanged, so a red of
/// 55 becomes 200.
/// </summary>
internal class ColorInverter : ColorOperationBase, ColorTransform
{
    public override Brush2 Apply(Brush2 color)
    {
        return new Brush2(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    public override ColorTransform CreateInstance()
    {
        return new ColorInverter();
    }

    public ColorInverter()
    {
    }
}
