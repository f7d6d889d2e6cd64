/// <summary>
/// Builds a new value from the input, keeping three of its components and replacing the third
/// constructor argument with a computed one.
/// </summary>
internal class ColorTransform : sprḊ
{
    public override sprḐ Transform(sprḐ A_0)
    {
        // For example, a factor of 0.5 from this.ᜂ().ᜀ() gives 127.5 before ColorMath.ᜂ is
        // applied.
        return new sprḐ(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ(255.0 * this.ᜂ().ᜀ()), A_0.ᜄ());
    }

    protected override sprḊ CreateInstance()
    {
        return new ColorTransform();
    }
}
