/*
 * Matches an attribute selector against a DOM node and turns the selector back into text. Matches
 * takes the node from the context and stops unless CssSelector.ivt accepts it with oie(). It then
 * tries each candidate from CssSelector.ivo and returns true on the first one that MatchesElement
 * accepts. MatchesElement compares the candidate's iwm() value with Operand() using the rule from
 * Matching(), and Describe prints that same rule in bracket syntax.
 */
using LanvoDex.General.Paper.Css.Model;
internal partial class AttributeSelector : MatchRuleBase {
    public AttributeSelector(CssToken token) : base(token) {
    }
    public string Operand() {
        return oig;
    }
    public void SetOperand(string value) {
        oig = value;
    }
    public MatchingType Matching() {
        return oih;
    }
    public void SetMatching(MatchingType value) {
        oih = value;
    }
    internal override bool Matches(MatchContext context) {
        DomNode node = context.aivz();
        if (!CssSelector.ivt(node, oie()))
            return false;
        foreach (var candidate in CssSelector.ivo(node, oie()))
        {
            if (MatchesElement(candidate, context))
                return true;
        }
        return false;
    }

    private bool MatchesElement(SimpleSelector element, MatchContext context) {
        // A candidate that fails oid is rejected before any value is compared, so for EqualName,
        // passing oid is the whole test.
        if (!oid(element, context))
            return false;
        string value = element.iwm();
        var comparison = System.StringComparison.Ordinal;
        switch (Matching())
        {
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                return value.Equals(Operand());
            // Accepts an exact match, or the operand followed by a hyphen: with operand "en",
            // "en-US" matches because value[2] is '-', while "english" fails on 'g'.
            case MatchingType.Hyphenated:
                if (value.Length < Operand().Length)
                    return false;
                if (value.Length == Operand().Length)
                    return value.Equals(Operand(), comparison);
                if (value.StartsWith(Operand(), comparison))
                    return (value[Operand().Length] == '-');
                return false;
            case MatchingType.InList:
                // Splits on single spaces and drops empty pieces, so "a  b" yields two items. An
                // empty operand, or one that holds a space, can never equal a single item, which
                // is why those cases return false early.
                string[] items = value.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
                if (string.IsNullOrEmpty(Operand()))
                    return false;
                if (Operand().Contains(" "))
                    return false;
                int index = 0;
                while (index < items.Length)
                {
                    string item = items[index];
                    if (item.Equals(Operand(), comparison))
                        return true;
                    index++;
                }
                return false;
            case MatchingType.BeginsWith:
                // Without this guard an empty operand would match every value, because any string
                // starts with, ends with and contains the empty string; the EndsWith and Contains
                // cases have the same check.
                if (string.IsNullOrEmpty(Operand()))
                    return false;
                return value.StartsWith(Operand(), comparison);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(Operand()))
                    return false;
                return value.EndsWith(Operand(), comparison);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(Operand()))
                    return false;
                return value.Contains(Operand());
            default:
                return false;
        }
    }

    internal override string Describe() {
        // Uses ivq() as the attribute name and puts the operand in single quotes, e.g. InList with
        // name "class" and operand "x" gives [class~='x']; any other type falls back to the base
        // text.
        switch (Matching())
        {
            case MatchingType.EqualName:
                return string.Format("[{0}]", ivq());
            case MatchingType.EqualValue:
                return string.Format("[{0}='{1}']", ivq(), Operand());
            case MatchingType.InList:
                return string.Format("[{0}~='{1}']", ivq(), Operand());
            case MatchingType.Hyphenated:
                return string.Format("[{0}|='{1}']", ivq(), Operand());
            case MatchingType.BeginsWith:
                return string.Format("[{0}^='{1}']", ivq(), Operand());
            case MatchingType.EndsWith:
                return string.Format("[{0}$='{1}']", ivq(), Operand());
            case MatchingType.Contains:
                return string.Format("[{0}*='{1}']", ivq(), Operand());

            default:
                return base.Describe();
        }
    }
}
