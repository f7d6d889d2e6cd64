/// <summary>
/// Rebuilds each color keeping its red, green and origin, and sets the third component to 255 times
/// the alpha normalization, converted with ColorScale.ToByte.
/// </summary>
internal class OpacityEffect : ColorEffect
{
    public override Color Transform(Color 置換元colorInfo)
    {
        return new Color(置換元colorInfo.Red(), 置換元colorInfo.Green(), ColorScale.ToByte(255.0 * AlphaToByte().GetAlphaNormalization()), 置換元colorInfo.Origin());
    }

    protected override ColorEffect Clone()
    {
        return new OpacityEffect();
    }
}
