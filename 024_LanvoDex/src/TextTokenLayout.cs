/// <summary>
/// A token layout whose text is the wts field; Register stores in wtt the result of passing this
/// instance through the object reached from wty().
/// </summary>
internal class TextTokenLayout : PaintContext
{
    public TextTokenLayout(IResourceNamed resources, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType) : base(resources, text, tokenType)
    {
    }

    protected override string TextValue()
    {
        return wts;
    }

    protected override void Register()
    {
        wtt = wty().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(this);
    }
}
