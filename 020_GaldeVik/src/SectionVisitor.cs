using System;

internal sealed class SectionVisitor : HandlerBase, IHandler
{

    public void Visit(Object sender, spr៎ e)
    {
        SymbolScanner.CountSymbols(e.ᜀ());
    }

    public void Visit(ElementNode node)
    {
        node.Dispatch(new SectionVisitor());
    }
}
