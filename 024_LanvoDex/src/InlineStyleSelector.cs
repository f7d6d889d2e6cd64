/*
 * A selector whose match test takes the element from the context. It returns false when
 * Selector.joc rejects that element with the string PdfNamedAction.b yields for key 10. Otherwise
 * it returns Selector's second check on the element, the same string and jnz().
 */
using LanvoDex.Actions;

internal class InlineStyleSelector : Selector
{
    public InlineStyleSelector(CssTokenReader reader) : base(reader)
    {
    }

    internal override bool HandleNamedAction(SelectorContext context)
    {
        DomNode2 element;
        int key = 10;
        element = context.Element();
        if (!Selector.joc(element, PdfNamedAction.b(@"", key)))
        {
            return false;
        }
        return Selector.__n7902699be42c8a8e46fbbb45(element, PdfNamedAction.b(@"", key), this.jnz());
    }
}
