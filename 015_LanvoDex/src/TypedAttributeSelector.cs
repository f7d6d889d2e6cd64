/*
 * Matches an element only when its child count is one of ChartCatalog.Shared.Entries and it
 * carries a given attribute with a given value, both taken from PdfNamedAction.b lookups.
 */
using LanvoDex.Actions;

using System;


using System.Linq;

using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering;
internal class TypedAttributeSelector :SelectorList
{
    public TypedAttributeSelector(TokenReader A_0) : base(A_0)
    {
    }

    internal override bool Matches(ActionContext A_0)
    {
        ElementNode2 element = A_0.Element();
        if (!(ChartCatalog.Shared.Entries.Contains(element.ChildCount())))
        {
            return false;
        }
        // HasAttribute runs first, so AttributeEquals is reached only when the attribute exists.
        return CssSelector.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", 5)) && CssSelector.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
    }}
