/*
 * Tests a candidate element against a two-part selector joined by a combinator, and writes that
 * selector back out as text. Matches first requires the check through ᜂ() to accept the candidate.
 * Then, depending on the combinator, it tests ᜃ() against one or more other elements reached from
 * the candidate's element, wrapping each one through candidate.ᜀ. ToCssString writes ᜃ() first,
 * then a separator, then ᜂ().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class CombinatorSelector : BooleanCondition
{
    private Combinator combinator;

    public CombinatorSelector(CssNode antecedent, CssNode consequent, Combinator combinator)
        : base(antecedent, consequent)
    {
        this.combinator = combinator;
    }

    public Combinator GetCombinator()
    {
        return combinator;
    }

    internal override bool Matches(Candidate candidate)
    {
        // The walk below reassigns this local, so the candidate itself is never changed.
        DomElement element = candidate.ᜁ();
        //Check if match current element self 
        if (ᜂ().ᜁ(candidate))
        {
            switch (GetCombinator())
            {
                case Combinator.Descendant:
                    // The loop climbs through ᜠ() and stops at null or at the first node whose
                    // type is not Element. It returns true at the first element that ᜃ() accepts.
                    while (element.ᜠ() != null && element.ᜠ().ᜁ() == NodeType.Element)
                    {
                        if (ᜃ().ᜁ(candidate.ᜀ(element.ᜠ() as DomElement))) return true;
                        element = element.ᜠ() as DomElement;
                    }
                    return false;

                case Combinator.Child:
                    // Unlike the Descendant case, only one step through ᜠ() is tested here.
                    if (element.ᜠ() == null) return false;
                    if (element.ᜠ().ᜁ() == NodeType.Element)
                    {
                        return ᜃ().ᜁ(candidate.ᜀ(element.ᜠ() as DomElement));
                    }
                    return false;

                case Combinator.Sibling:
                    {
                        // Only the single element returned by this call is tested, and a null
                        // result means no match.
                        DomElement ebuildin = element.__n9ba8e90e2376b82eff7294a5();
                        if (ebuildin != null)
                        {
                            return ᜃ().ᜁ(candidate.ᜀ(ebuildin));
                        }

                        return false;
                    }

                case Combinator.IndirectSibling:
                    {
                        DomElement temp = element.__n9ba8e90e2376b82eff7294a5();
                        // Keeps following __n9ba8e90e2376b82eff7294a5 until it returns null. It
                        // succeeds on the first element that ᜃ() accepts.
                        while (temp != null)
                        {
                            if (ᜃ().ᜁ(candidate.ᜀ(temp))) return true;
                            temp = temp.__n9ba8e90e2376b82eff7294a5();
                        }
                        return false;
                    }
            }
        }
        // This is also reached for a combinator value outside the four cases.
        return false;
    }

    internal override string ToCssString()
    {
        var sbuilder = new System.Text.StringBuilder();
        sbuilder.Append((object)ᜃ());
        // Each of the four cases appends the same single space, and any other combinator value
        // appends nothing.
        switch (GetCombinator())
        {
            case Combinator.Descendant:
                sbuilder.Append(" ");
                break;

            case Combinator.Child:
                sbuilder.Append(" ");
                break;

            case Combinator.Sibling:
                sbuilder.Append(" ");
                break;

            case Combinator.IndirectSibling:
                sbuilder.Append(" ");
                break;
        }
        sbuilder.Append((object)ᜂ());
        return sbuilder.ToString();
    }
}
