/*
 * Matches a two-part CSS selector joined by a combinator. The right part, ᜂ(), must match the
 * element itself before anything else is tried. The left part, ᜃ(), is then tested against related
 * elements, each through a context built by context.ᜀ. The same two parts, with the combinator's
 * symbol between them, produce the selector text.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class CombinatorSelector : sprᡆ
{
    public CombinatorSelector(sprṒ first, sprṒ second, Combinator combinator) : base(first, second)
    {
        qmo = combinator;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Combinator GetCombinator()
    {
        return qmo;
    }

    internal override bool ᜀ(aym context)
    {
        uh element = context.ᜁ();
        // Failing the right-hand part ends the match at once, so no ancestors or siblings are
        // walked.
        if (!ᜂ().ᜁ(context))
        {
            return false;
        }
        switch (GetCombinator())
        {
            case Combinator.Descendant:
                // Walks up one parent at a time and succeeds on the first ancestor that matches
                // ᜃ(). The walk stops at the first parent that is null or not an element.
                while (element.ᜠ() != null && element.ᜠ().ᜁ() == NodeType.Element)
                {
                    if (ᜃ().ᜁ(context.ᜀ(element.ᜠ() as uh)))
                    {
                        return true;
                    }
                    element = element.ᜠ() as uh;
                }
                return false;
            case Combinator.Child:
                // Only the direct parent is tested, and it must be an element node.
                if (element.ᜠ() == null)
                {
                    return false;
                }
                if (element.ᜠ().ᜁ() == NodeType.Element)
                {
                    return ᜃ().ᜁ(context.ᜀ(element.ᜠ() as uh));
                }
                return false;
            case Combinator.Sibling:
                // Tests just the single element returned by __n9ba8e90e2376b82eff7294a5.
                if (element.__n9ba8e90e2376b82eff7294a5() != null)
                {
                    return ᜃ().ᜁ(context.ᜀ(element.__n9ba8e90e2376b82eff7294a5()));
                }
                return false;
            case Combinator.IndirectSibling:
                uh sibling = element.__n9ba8e90e2376b82eff7294a5();
                // Follows the __n9ba8e90e2376b82eff7294a5 chain until it returns null, succeeding
                // on the first element that matches ᜃ().
                while (sibling != null)
                {
                    if (ᜃ().ᜁ(context.ᜀ(sibling)))
                    {
                        return true;
                    }
                    sibling = sibling.__n9ba8e90e2376b82eff7294a5();
                }
                return false;
            default:
                return false;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string ᜀ()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The left part is written first, then the combinator, then the right part. An unknown
        // combinator adds no separator, so the two parts run together.
        stringBuilder.Append(ᜃ());
        switch (GetCombinator())
        {
            case Combinator.Descendant:
                stringBuilder.Append(" ");
                break;
            case Combinator.Child:
                stringBuilder.Append(" > ");
                break;
            case Combinator.Sibling:
                stringBuilder.Append(" + ");
                break;
            case Combinator.IndirectSibling:
                stringBuilder.Append(" ~ ");
                break;
        }
        stringBuilder.Append(ᜂ());
        return stringBuilder.ToString();
    }
}
