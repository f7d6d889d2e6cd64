/// <summary>
/// Color effect that returns the input color with its third component raised by ColorMath.ᜂ(255 ×
/// ᜂ().ᜀ()) and the other three unchanged.
/// </summary>
class AlphaOperation : ColorEffect
{
    public override spr᷌ Apply(spr᷌ color)
    {
        return new spr᷌(color.ᜁ(), color.ᜃ(), color.ᜆ() + ColorMath.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
    }
    protected override ColorEffect CreateInstance()
    {
        return new AlphaOperation();
    }
    public AlphaOperation()
    {
    }
}
