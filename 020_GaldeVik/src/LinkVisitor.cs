/*
 * A handler that passes its event argument's ᜀ() result to ItemResolver.ResolveItems; Register
 * dispatches a new instance to the node.
 */
using System;

internal sealed class LinkVisitor : HandlerBase, IHandler
{

    public override void Handle(Object sender, spr៎ e)
    {
        ItemResolver.ResolveItems(e.ᜀ());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new LinkVisitor());
    }
}
