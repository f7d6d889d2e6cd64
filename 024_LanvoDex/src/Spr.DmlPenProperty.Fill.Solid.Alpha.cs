/*
 * Copies a colour with its alpha set to the parameter times 255, keeping its RGB, name and
 * luminance modifier.
 */
#region Alpha
internal class ColorAlphaTransform : ColorFilter
{
    public override Color CopyTo(Color item)
    {
        return new Color(item.Rgb, item.Name, AngleMath.Round(255d * Parameter.Value), item.LumMod);
    }
    protected override ColorFilter CloneEffect()
    {
        return new ColorAlphaTransform();
    }
}
#endregion
