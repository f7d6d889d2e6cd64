/// <summary>
/// Replaces each colour by its weighted luma in all three channels, keeping alpha.
/// </summary>
class GrayscaleEffect : ColorFilterBase
{
    public override Color Apply(Color color)
    {
        // The weights sum to 1, so the result stays within the channel range; the int cast
        // truncates.
        double num = 0.299 * color.Red() + 0.587 * color.Green() + 0.114 * color.Blue();
        return new Color(color.Alpha(), (int)num, (int)num, (int)num);
    }

    public override IFilter Clone()
    {
        return new GrayscaleEffect();
    }
}
