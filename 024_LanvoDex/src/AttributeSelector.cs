/*
 * Tests whether the node in a context scope has an attribute that satisfies a CSS attribute
 * selector, and writes the selector back as CSS text. Matches takes the node from the scope and
 * returns early when the node lacks the attribute named by pan(). It then passes each enumerated
 * attribute to MatchesAttribute until one passes. MatchesAttribute runs the test chosen by
 * MatchType against MatchValue, and ToCss picks the bracket form from the same MatchType.
 */
using System;

internal partial class AttributeSelector : SelectorBase
{
    public AttributeSelector(CssToken token)
        : base(token)
    {
    }

    public string MatchValue
    {
        get { return matchValue; }
        set { matchValue = value; }
    }

    public LanvoDex.General.Paper.Css.Model.MatchingType MatchType
    {
        get { return matchType; }
        set { matchType = value; }
    }

    /// <summary>
    /// Returns true at the first attribute that passes, so later attributes with the same name are
    /// not examined. Returns false when none passes.
    /// </summary>
    internal override bool Matches(ContextScope scope)
    {
        DomNode node = scope.GetScope();
        if (!CssSelector.HasAttribute(node, pan()))
            return false;
        foreach (DomAttribute current in CssSelector.EnumerateAttributes(node, pan()))
        {
            if (!MatchesAttribute(current, scope))
                continue;
            return true;
        }
        return false;
    }

    private bool MatchesAttribute(DomAttribute attribute, ContextScope scope)
    {
        // Every match type, EqualName included, first needs pam to accept the attribute and scope.
        if (!pam(attribute, scope))
            return false;
        string value = attribute.jpd();
        // Ordinal comparison makes these tests case-sensitive and independent of culture.
        StringComparison comparisonType = StringComparison.Ordinal;
        LanvoDex.General.Paper.Css.Model.MatchingType matchingType = MatchType;
        switch (matchingType)
        {
            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualName:
                return true;
            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualValue:
                return value.Equals(MatchValue);
            case LanvoDex.General.Paper.Css.Model.MatchingType.InList:
            {
                // Splitting on single spaces and dropping empty entries turns "a  b" into ["a",
                // "b"]. A MatchValue of "b" then matches, while a MatchValue that contains a
                // space, such as "a b", never matches.
                string[] strArray = value.Split(new[]
                {
                    " "
                }, StringSplitOptions.RemoveEmptyEntries);
                if (string.IsNullOrEmpty(MatchValue))
                    return false;
                if (!MatchValue.Contains(" "))
                {
                    foreach (string strB in strArray)
                    {
                        if (!strB.Equals(MatchValue, comparisonType))
                            continue;
                        return true;
                    }
                    return false;
                }
                return false;
            }
            case LanvoDex.General.Paper.Css.Model.MatchingType.Hyphenated:
                // With MatchValue "en", the value "en" matches by equality and "en-US" matches
                // because value[2] is '-'. "english" fails because value[2] is 'g', and "e" fails
                // on length.
                if (value.Length < MatchValue.Length)
                    return false;
                if (value.Length != MatchValue.Length)
                    return value.StartsWith(MatchValue, comparisonType) && value[MatchValue.Length] == '-';
                return value.Equals(MatchValue, comparisonType);
            case LanvoDex.General.Paper.Css.Model.MatchingType.BeginsWith:
                // An empty or null MatchValue makes the ^=, $= and *= tests fail rather than match
                // every value.
                if (string.IsNullOrEmpty(MatchValue))
                    return false;
                return value.StartsWith(MatchValue, comparisonType);
            case LanvoDex.General.Paper.Css.Model.MatchingType.EndsWith:
                if (string.IsNullOrEmpty(MatchValue))
                    return false;
                return value.EndsWith(MatchValue, comparisonType);
            case LanvoDex.General.Paper.Css.Model.MatchingType.Contains:
                if (string.IsNullOrEmpty(MatchValue))
                    return false;
                return value.Contains(MatchValue);
        }
        // A MatchType without a case here never matches.
        return false;
    }

    internal override string ToCss()
    {
        // MatchValue is written without quotes, so the Hyphenated form comes out as [lang|=en]. A
        // MatchType with no case falls back to base.GetText().
        switch (MatchType)
        {
            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualName:
                return $"[{TokenValue()}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualValue:
                return $"[{TokenValue()}={MatchValue}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.InList:
                return $"[{TokenValue()}~={MatchValue}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.Hyphenated:
                return $"[{TokenValue()}|={MatchValue}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.BeginsWith:
                return $"[{TokenValue()}^={MatchValue}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.EndsWith:
                return $"[{TokenValue()}$={MatchValue}]";
            case LanvoDex.General.Paper.Css.Model.MatchingType.Contains:
                return $"[{TokenValue()}*={MatchValue}]";
        }
        return base.GetText();
    }
}
