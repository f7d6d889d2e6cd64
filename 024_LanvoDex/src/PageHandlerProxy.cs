/// <summary>
/// Forwards both page queries to the handler that docPage.ᜄ() selects for that page; ᜀ(sprᢟ) does
/// nothing, and ᜀ() returns a fresh proxy.
/// </summary>
internal class PageHandlerProxy : sprΩ, kr
{
    public override sprᨺ ᜁ(xd docPage)
    {
        sprΩ handler = docPage.ᜄ().ᜁ(docPage);
        return handler.ᜁ(docPage);
    }

    public override void ᜀ(sprᢟ A_0)
    {
    }

    public override sprΩ ᜀ()
    {
        return new PageHandlerProxy();
    }

    public override bgj ᜀ(xd docPage)
    {
        sprΩ handler = docPage.ᜄ().ᜁ(docPage);
        return handler.ᜀ(docPage);
    }
}
