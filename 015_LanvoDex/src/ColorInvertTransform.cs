/// <summary>
/// Inverts red, green and blue by subtracting each from 255 while keeping alpha, so 255 becomes 0
/// and 0 becomes 255.
/// </summary>
internal class ColorInvertTransform : ChildItem
{
    public override Color2 Transform(Color2 color)
    {
        return new Color2(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    public override ColorItem CreateNew()
    {
        return new ColorInvertTransform();
    }
}
