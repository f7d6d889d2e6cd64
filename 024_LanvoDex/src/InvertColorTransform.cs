/// <summary>
/// Inverts each color channel to 255 minus its value and keeps alpha unchanged; for example, red
/// 200 becomes 55.
/// </summary>
internal class InvertColorTransform : ColorTransformInvertible
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    public override ColorTransform Clone()
    {
        return new InvertColorTransform();
    }
}
