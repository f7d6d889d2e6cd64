/// <summary>
/// Rewrites a ColorValue by editing it with the value from ᜂ().ᜀ(), then rebuilding it with
/// A_0.ᜁ().
/// </summary>
internal class PairRewriter : spr᳝
{
    public override ColorValue Rewrite(ColorValue A_0)
    {
        ColorEditor editor = new ColorEditor(A_0);
        editor.ᜀ(ᜂ().ᜀ());
        return new ColorValue(A_0.ᜁ(), editor.ᜁ());
    }

    protected override spr᳝ Create()
    {
        // Each call returns a new, separate instance.
        return new PairRewriter();
    }
}
