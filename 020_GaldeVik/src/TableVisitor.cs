using System;

internal sealed class TableVisitor : HandlerBase, IHandler
{
    public void Visit(Object sender, spr៎ e)
    {
        ItemProcessor2.ProcessItems(e.ᜀ());
    }

    public void Visit(ElementNode node)
    {
        node.Dispatch(new TableVisitor());
    }
}
