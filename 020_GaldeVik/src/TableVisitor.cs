/*
 * A handler that passes its event argument's ᜀ() result to ItemProcessor2.ProcessItems; Register
 * dispatches a new instance to the node.
 */
using System;

internal sealed class TableVisitor : HandlerBase, IHandler
{
    public override void Handle(Object sender, spr៎ e)
    {
        ItemProcessor2.ProcessItems(e.ᜀ());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new TableVisitor());
    }
}
