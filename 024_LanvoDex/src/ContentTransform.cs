/// <summary>
/// Runs the input color through a TransformState driven by this.ᜂ().ᜀ(), then builds a color from
/// the input's ᜁ() and the state's ᜁ().
/// </summary>
internal class ContentTransform : TransformBase
{
    public override ArgbColor Transform(ArgbColor A_0)
    {
        TransformState state = new TransformState(A_0);
        state.ᜀ(this.ᜂ().ᜀ());
        return new ArgbColor(A_0.ᜁ(), state.ᜁ());
    }

    protected override TransformBase CreateInstance()
    {
        return new ContentTransform();
    }

    public ContentTransform()
    {
    }
}
