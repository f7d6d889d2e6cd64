/*
 * A handler that passes its event argument's ᜀ() result to ImageWriter.ᜀ; Register dispatches a
 * new instance to the node.
 */
using System;

internal sealed class ImageVisitor : HandlerBase, IHandler
{
    public override void Handle(Object sender, spr៎ e)
    {
        ImageWriter.ᜀ(e.ᜀ());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new ImageVisitor());
    }
}
