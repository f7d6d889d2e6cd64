/*
 * A handler that passes its event argument's ᜀ() result to SymbolScanner.CountSymbols; Register
 * dispatches a new instance to the node.
 */
using System;

internal sealed class SectionVisitor : HandlerBase, IHandler
{

    public override void Handle(Object sender, spr៎ e)
    {
        SymbolScanner.CountSymbols(e.ᜀ());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new SectionVisitor());
    }
}
