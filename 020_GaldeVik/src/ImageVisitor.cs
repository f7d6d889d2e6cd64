using System;

internal sealed class ImageVisitor : HandlerBase, IHandler
{
    public void Visit(Object sender, spr៎ e)
    {
        ImageWriter.ᜀ(e.ᜀ());
    }

    public void Visit(ElementNode node)
    {
        node.Dispatch(new ImageVisitor());
    }
}
