/*
 * Matches an element against an attribute selector and prints the selector back as text. Matches3
 * first asks AttributeSequence whether the element has any attribute in the selector's namespace.
 * It then walks those attributes and stops at the first one that MatchesAttribute accepts.
 * MatchesAttribute requires MatchesDescriptor to pass, then compares the attribute's value with
 * Value according to MatchMode. The constructor takes only the token, so Value and MatchMode must
 * be set afterwards.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents attribute selector.
/// </summary>
internal class SelectorMatcher2 : NamespaceSelector
{
    #region Public properties
    /// <summary>
    /// Gets or sets the expected attribute value.
    /// </summary>
    public string Value
    {
        get;
        set;
    }

    /// <summary>
    /// Gets attribute matching type. 
    /// </summary>
    public MatchingType MatchMode
    {
        get;
        set;
    }
    #endregion

    #region Construtors
    public SelectorMatcher2(Token token) : base(token)
    {
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// Checks if any attribute of the context element meets the selector.
    /// </summary>
    /// <param name="context"> Matching context. </param>
    /// <returns> True - element meets the selector. </returns>
    internal override bool Matches3(MatchContext context)
    {
        DomElement element = context.Element;
        // The early exit skips enumeration when no attribute exists in NamespaceUri, and returning
        // on the first hit means one matching attribute is enough.
        if (!AttributeSequence.HasAttribute(element, NamespaceUri))
        {
            return false;
        }

        foreach (DomAttribute attribute in AttributeSequence.EnumerateAttributes(element, NamespaceUri))
        {
            if (MatchesAttribute(attribute, context))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns css value.
    /// </summary>
    internal override string ToSelectorText
    {
        get
        {
            const string SELECTOR_ELEMENT_ATTR = "[{0}]";
            const string SELECTOR_ELEMENT_ATTR_VALUE = "[{0}={1}]";
            const string SELECTOR_CLASS_SELECTOR = "{0}{1}";
            const string SELECTOR_MATCHING_BEGINS = "{0}=\"{1}...\"";
            const string SELECTOR_MATCHING_ENDS = "{0}=\"...{1}\"";
            const string SELECTOR_MATCHING_STARTS = "{0}=\"{1}...{1}\"";

            // Each MatchMode picks one format template, filled with RawText and Value; a mode with
            // no case here falls back to the base class text.
            switch (MatchMode)
            {
                case MatchingType.EqualName:
                    return String.Format(SELECTOR_ELEMENT_ATTR, RawText);
                case MatchingType.EqualValue:
                    return String.Format(SELECTOR_ELEMENT_ATTR_VALUE, RawText, Value);
                case MatchingType.InList:
                    return String.Format(SELECTOR_CLASS_SELECTOR, RawText, Value);
                case MatchingType.Hyphenated:
                    return String.Format(SELECTOR_MATCHING_BEGINS, RawText, Value);
                case MatchingType.BeginsWith:
                    return String.Format(SELECTOR_MATCHING_ENDS, RawText, Value);
                case MatchingType.EndsWith:
                    return String.Format(SELECTOR_MATCHING_STARTS, RawText, Value);
                case MatchingType.Contains:
                    return String.Format(SELECTOR_ELEMENT_ATTR_VALUE, RawText, Value);
                default:
                    return base.ToSelectorText;
            }
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Checks if the attribute meets selector's requirements.
    /// </summary>
    /// <param name="attribute"> Tested attribute. </param>
    /// <param name="context"> Matching context. </param>
    /// <returns> True - attribute meets selector's requirements. </returns>
    private bool MatchesAttribute(DomAttribute attribute, MatchContext context)
    {
        // The value is only examined for attributes that pass MatchesDescriptor, and EqualName
        // needs nothing more.
        if (!MatchesDescriptor(attribute, context))
        {
            return false;
        }

        string attributeValue = attribute.Value();
        StringComparison comparison = StringComparison.Ordinal;

        // All comparisons are case-sensitive ordinal ones, and a MatchMode not listed below yields
        // false.
        switch (MatchMode)
        {
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                return attributeValue.Equals(Value);
            case MatchingType.InList:
                // Splits on the space character only and drops empty pieces: "a  b c" gives a, b
                // and c, so a Value of "b" matches. An empty Value, or one containing a space,
                // never matches.
                string[] values = attributeValue.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (String.IsNullOrEmpty(Value) || Value.Contains(" "))
                {
                    return false;
                }
                foreach (string value in values)
                {
                    if (value.Equals(Value, comparison))
                    {
                        return true;
                    }
                }
                return false;
            case MatchingType.Hyphenated:
                // Accepts the exact value or the value followed by a hyphen. With Value "en", both
                // "en" and "en-US" match, "english" fails on the character after the prefix, and
                // "e" is rejected as too short.
                if (attributeValue.Length < Value.Length)
                {
                    return false;
                }
                if (attributeValue.Length == Value.Length)
                {
                    return attributeValue.Equals(Value, comparison);
                }
                if (!attributeValue.StartsWith(Value, comparison))
                {
                    return false;
                }
                // Indexing at Value.Length stays in range because the equal and shorter cases have
                // already returned.
                return attributeValue[Value.Length] == '-';
            case MatchingType.BeginsWith:
                // An empty Value never matches for the prefix, suffix or substring tests, even
                // though every string starts with, ends with and contains the empty string.
                if (String.IsNullOrEmpty(Value))
                {
                    return false;
                }
                return attributeValue.StartsWith(Value, comparison);
            case MatchingType.EndsWith:
                if (String.IsNullOrEmpty(Value))
                {
                    return false;
                }
                return attributeValue.EndsWith(Value, comparison);
            case MatchingType.Contains:
                if (String.IsNullOrEmpty(Value))
                {
                    return false;
                }
                return attributeValue.Contains(Value);
        }

        return false;
    }
    #endregion
}
