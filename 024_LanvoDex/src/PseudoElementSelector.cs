/*
 * Decides a pseudo-class match from its type alone, without looking at element state. Link matches
 * when the tag name equals a fixed string, compared case-insensitively; Focus and Hover never
 * match; and every other type, whether listed or not, matches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Selector for a pseudo class or element.
/// </summary>
internal class PseudoElementSelector : StyleSelector
{
    private PseudoElementType pseudoElementType;

    public PseudoElementSelector(CssToken2 token, PseudoElementType pseudoElementType) : base(token)
    {
        this.pseudoElementType = pseudoElementType;
    }

    public PseudoElementType GetPseudoElementType()
    {
        return pseudoElementType;
    }

    internal override bool MatchesCore(ActionContext context)
    {
        switch (GetPseudoElementType())
        {
            case PseudoElementType.Link:
                return context.Element.TagName.Equals(PdfNamedAction.b("", 6), StringComparison.OrdinalIgnoreCase);
            case PseudoElementType.Focus:
            case PseudoElementType.Hover:
                // Elements never count as focused or hovered, so rules using these never apply.
                return false;
            case PseudoElementType.Visited:
            case PseudoElementType.Active:
            case PseudoElementType.Target:
            case PseudoElementType.Default:
            case PseudoElementType.Selection:
                return true;
        }

        // Types not named in the switch also count as matching.
        return true;
    }
}
