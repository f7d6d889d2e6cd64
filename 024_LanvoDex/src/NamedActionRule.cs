/*
 * Selector rule that matches only when the scope's origin element passes both SelectorBase checks
 * with the same looked-up name.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class NamedActionRule : SelectorBase
{
    public NamedActionRule(TokenReader reader)
    : base(reader)
    {
    }

    internal override bool Matches(DisposableScope scope)
    {
        DomElement element;
        int Code;

        element = scope.Origin();
        Code = 16;
        if (!SelectorBase.ᜃ(element, PdfNamedAction.b("", Code)))
        {
            return false;
        }

        // Reached only when ᜃ succeeds; the same name is passed again with the result of ᜈ().
        return SelectorBase.ᜀ(element, PdfNamedAction.b("", Code), ᜈ());
    }
}
