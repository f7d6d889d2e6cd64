/*
 * Matches an element against a CSS attribute selector. Matches2 takes the node from the context
 * and pulls the attributes found under NamespacePrefix. It succeeds as soon as one attribute
 * passes both the inherited namespace check and the value test chosen by MatchType. AttributeValue
 * and MatchType are plain settable properties with no validation, so they must be set before
 * matching. CssText rebuilds the selector text from Name, AttributeValue and MatchType, and falls
 * back to the base text for unlisted types.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class AttributeSelector : NamespaceSelector
{
    public AttributeSelector(CssTerm term)
        : base(term)
    {
    }

    public string AttributeValue
    {
        get { return attributeValue; }
        set { attributeValue = value; }
    }

    public MatchingType MatchType
    {
        get { return matchType; }
        set { matchType = value; }
    }

    internal override bool Matches2(ElementContext2 context)
    {
        SelectorNode node = context.Node;
        // The HasAttributes guard returns false early, so FindAttributes is only enumerated when
        // the node has at least one attribute under NamespacePrefix.
        if (!CssSelector.HasAttributes(node, NamespacePrefix))
        {
            return false;
        }

        foreach (var attribute in CssSelector.FindAttributes(node, NamespacePrefix))
        {
            if (MatchesAttribute(attribute, context))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The namespace check runs first, so an attribute whose value fits still fails when it sits in
    /// the wrong namespace.
    /// </summary>
    private bool MatchesAttribute(SimpleSelectorNode attribute, ElementContext2 context)
    {
        if (!MatchesSimple(attribute, context))
        {
            return false;
        }

        var value = attribute.Value;
        var comparison = StringComparison.Ordinal;
        switch (MatchType)
        {
            // EqualName needs only an attribute that passed the namespace check; its value is
            // ignored.
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                // string.Equals with no comparison argument is ordinal, which matches the ordinal
                // comparisons used by the other cases.
                return value.Equals(AttributeValue);
            case MatchingType.InList:
                // The value is split into tokens on the separator string from PdfNamedAction.b,
                // and RemoveEmptyEntries drops the empty tokens left by leading, trailing or
                // repeated separators.
                var parts = value.Split(new[] { PdfNamedAction.b("", 9) }, StringSplitOptions.RemoveEmptyEntries);
                if (string.IsNullOrEmpty(AttributeValue))
                {
                    return false;
                }

                // A wanted value that itself contains the separator could never equal a single
                // token, so it is rejected outright.
                if (AttributeValue.Contains(PdfNamedAction.b("", 9)))
                {
                    return false;
                }

                foreach (var part in parts)
                {
                    if (part.Equals(AttributeValue, comparison))
                    {
                        return true;
                    }
                }

                return false;
            // Example with AttributeValue "en": "en" matches through the equal-length branch,
            // "en-US" matches because index 2 holds '-', "english" fails at that index, and "e"
            // fails the length check.
            case MatchingType.Hyphenated:
                if (value.Length < AttributeValue.Length)
                {
                    return false;
                }

                if (value.Length == AttributeValue.Length)
                {
                    return value.Equals(AttributeValue, comparison);
                }

                if (!value.StartsWith(AttributeValue, comparison))
                {
                    return false;
                }

                // Here value is strictly longer than AttributeValue, so index
                // AttributeValue.Length exists and holds the character right after the prefix.
                return value[AttributeValue.Length] == '-';
            case MatchingType.BeginsWith:
                // An empty AttributeValue is rejected for BeginsWith, EndsWith and Contains,
                // because an empty string would otherwise match every value.
                if (string.IsNullOrEmpty(AttributeValue))
                {
                    return false;
                }

                return value.StartsWith(AttributeValue, comparison);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(AttributeValue))
                {
                    return false;
                }

                return value.EndsWith(AttributeValue, comparison);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(AttributeValue))
                {
                    return false;
                }

                return value.Contains(AttributeValue);
            default:
                return false;
        }
    }

    internal override string CssText
    {
        get
        {
            // EqualName formats only Name; every other listed type also passes AttributeValue into
            // its format string.
            switch (MatchType)
            {
                case MatchingType.EqualName:
                    return string.Format(PdfNamedAction.b("", 16), Name);
                case MatchingType.EqualValue:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                case MatchingType.InList:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                case MatchingType.Hyphenated:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                case MatchingType.BeginsWith:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                case MatchingType.EndsWith:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                case MatchingType.Contains:
                    return string.Format(PdfNamedAction.b("", 16), Name, AttributeValue);
                default:
                    return base.CssText;
            }
        }
    }

    #region Field

    private string attributeValue;

    private MatchingType matchType;

    #endregion
}
