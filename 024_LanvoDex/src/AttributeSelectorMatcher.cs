/*
 * Matches an element against an attribute selector. The namespace prefix and local name come from
 * the NamespaceSelectorMatcher base, Prefix holds the value to compare, and Matching picks the
 * comparison. Matches looks up the element's attributes with the local name through the spr427
 * helpers and succeeds on the first one that passes MatchesAttribute. MatchesAttribute applies the
 * base namespace test first and then the value rule. Both Prefix and Matching are read on every
 * match, so they should be set before Matches runs. Describe turns the selector back into text for
 * the chosen rule.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Runtime.CompilerServices;

internal class AttributeSelectorMatcher : NamespaceSelectorMatcher
{
    /// <summary>
    /// Value compared against attribute values. The InList, BeginsWith, EndsWith and Contains rules
    /// return false when it is null or empty, so such a selector matches nothing.
    /// </summary>
    private string prefix;
    private MatchingType matching;

    public AttributeSelectorMatcher(CssTerm term) : base(term)
    {
    }

    [SpecialName]
    public string Prefix()
    {
        return this.prefix;
    }

    [SpecialName]
    public void SetPrefix(string value)
    {
        this.prefix = value;
    }

    [SpecialName]
    public MatchingType Matching()
    {
        return this.matching;
    }

    [SpecialName]
    public void SetMatching(MatchingType value)
    {
        this.matching = value;
    }

    internal override bool Matches(spr6713 element)
    {
        spr3852 node = element.ajdg();
        // Returns false at once when spr427.jbb rejects the node for this local name, so no
        // attribute is examined.
        if (!spr427.jbb(node, base.LocalName()))
        {
            return false;
        }
        // Each candidate attribute is tried in turn, and the first success ends the search.
        foreach (spr5438 attribute in spr427.jaw(node, base.LocalName()))
        {
            if (this.MatchesAttribute(attribute, element))
            {
                return true;
            }
        }
        return false;
    }

    private bool MatchesAttribute(spr5438 attribute, spr6713 element)
    {
        // The namespace test runs first, so an attribute in the wrong namespace fails under every
        // rule, EqualName included.
        if (!this.MatchesRule(attribute, element))
        {
            return false;
        }
        string value = attribute.jbu();
        // The comparisons below are case-sensitive and do not depend on culture.
        StringComparison comparison = StringComparison.Ordinal;
        switch (this.Matching())
        {
            case MatchingType.EqualName:
                // An attribute in the right namespace is enough, whatever its value.
                return true;

            case MatchingType.EqualValue:
                return value.Equals(this.Prefix());

            case MatchingType.InList:
                {
                    // The value is split on the separator string from PdfNamedAction.b and empty
                    // entries are dropped, so repeated separators produce no blank items.
                    string[] entries = value.Split(new string[] { PdfNamedAction.b("", 8) }, StringSplitOptions.RemoveEmptyEntries);
                    if (string.IsNullOrEmpty(this.Prefix()))
                    {
                        return false;
                    }
                    // A compare value that contains the separator can never equal a single split
                    // entry, so it is rejected outright.
                    if (this.Prefix().Contains(PdfNamedAction.b("", 8)))
                    {
                        return false;
                    }
                    foreach (string entry in entries)
                    {
                        if (entry.Equals(this.Prefix(), comparison))
                        {
                            return true;
                        }
                    }
                    return false;
                }

            // Example with Prefix "en": "en" has equal length and is equal, so true. "en-US"
            // starts with it and has '-' at index 2, so true. "english" has 'g' there, so false.
            // "e" is shorter, so false.
            case MatchingType.Hyphenated:
                if (value.Length < this.Prefix().Length)
                {
                    return false;
                }
                if (value.Length == this.Prefix().Length)
                {
                    return value.Equals(this.Prefix(), comparison);
                }
                if (value.StartsWith(this.Prefix(), comparison))
                {
                    // Reading index Prefix().Length is in range here, because the earlier checks
                    // leave value strictly longer than Prefix.
                    return value[this.Prefix().Length] == '-';
                }
                return false;

            case MatchingType.BeginsWith:
                if (string.IsNullOrEmpty(this.Prefix()))
                {
                    return false;
                }
                return value.StartsWith(this.Prefix(), comparison);

            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(this.Prefix()))
                {
                    return false;
                }
                return value.EndsWith(this.Prefix(), comparison);

            case MatchingType.Contains:
                if (string.IsNullOrEmpty(this.Prefix()))
                {
                    return false;
                }
                return value.Contains(this.Prefix());

            default:
                return false;
        }
    }

    [SpecialName]
    internal override string Describe()
    {
        // Each rule gets its format string from PdfNamedAction.b. EqualName supplies only jay(),
        // and the other rules also pass Prefix. Any other Matching value uses the base
        // description.
        switch (this.Matching())
        {
            case MatchingType.EqualName:
                return string.Format(PdfNamedAction.b("", 10), this.jay());

            case MatchingType.EqualValue:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            case MatchingType.InList:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            case MatchingType.Hyphenated:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            case MatchingType.BeginsWith:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            case MatchingType.EndsWith:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            case MatchingType.Contains:
                return string.Format(PdfNamedAction.b("", 10), this.jay(), this.Prefix());

            default:
                return base.__n7902699be42c8a8e46fbbb45();
        }
    }
}
