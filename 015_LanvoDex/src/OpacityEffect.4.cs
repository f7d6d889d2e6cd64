/// <summary>
/// Adds 255 times this.ᜂ().ᜀ(), passed through MathHelper.ᜂ, to the ᜄ component and copies the
/// others; for example, 0.2 gives 51.0 before that call.
/// </summary>
internal class OpacityEffect : ColorEffect
{
    public override sprẜ Transform(sprẜ color)
    {
        return new sprẜ(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + MathHelper.ᜂ(255.0 * this.ᜂ().ᜀ()));
    }

    protected override ColorEffect Create()
    {
        return new OpacityEffect();
    }
}
