/// <summary>
/// Converts a colour to HslColor and adds 0.5 to its hue, subtracting 1 above 1 (0.7 becomes 0.2),
/// then converts back. Clone returns a new HueInvertEffect.
/// </summary>
internal class HueInvertEffect : ColorFilterBase
{
    public override sprḉ Apply(sprḉ color)
    {
        HslColor hsl = new HslColor(color);
        double hue = hsl.ᜂ() + 0.5;
        if (hue > 1d)
        {
            hue--;
        }
        hsl.ᜂ(hue);
        return hsl.ᜁ();
    }

    public override IEffect Clone()
    {
        return new HueInvertEffect();
    }
}
