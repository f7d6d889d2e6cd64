using System;

internal sealed class LinkVisitor : HandlerBase, IHandler
{

    public void Visit(Object sender, spr៎ e)
    {
        ItemResolver.ResolveItems(e.ᜀ());
    }

    public void Visit(ElementNode node)
    {
        node.Dispatch(new LinkVisitor());
    }
}
