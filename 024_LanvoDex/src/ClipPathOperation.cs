/// <summary>
/// Color effect that converts the color to spr᫃, applies ᜁ with ᜂ().ᜀ(), then rebuilds the result
/// from the original's ᜁ() and the converted value.
/// </summary>
class ClipPathOperation : ColorEffect
{
    public override spr᷌ Apply(spr᷌ color)
    {
        spr᫃ converted = new spr᫃(color);
        converted.ᜁ(ᜂ().ᜀ());
        return new spr᷌(color.ᜁ(), converted.ᜁ());
    }
    protected override ColorEffect CreateInstance()
    {
        return new ClipPathOperation();
    }
    public ClipPathOperation()
    {
    }
}
