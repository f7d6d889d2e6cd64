/*
 * Matches an element when any attribute it carries has the required namespace and satisfies one
 * comparison against a stored value. Matches applies the inherited ActionName.iwm and iwh calls
 * with LocalName to the context's element, and hands each attribute to Evaluate. Evaluate first
 * checks the attribute's namespace with MatchesAttributeNamespace, then compares the attribute's
 * ixf() text under the chosen MatchMode. SelectorText rebuilds the bracketed selector from the
 * same two settings.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represent a selector that would match all element whos's attributes contain the expected value
/// (match with different matching type) in the given namespace categroy.
/// </summary>
internal class NamespaceAttributeRestraintSelector : NamespaceQualifiedSelector
{
    public NamespaceAttributeRestraintSelector(CssTerm namespacePrefix)
        : base(namespacePrefix)
    {
    }

    /// <summary>
    /// Despite its name, this stores the criteria value that Evaluate compares against each
    /// attribute's text and that SelectorText prints after the operator.
    /// </summary>
    public string AttributeName
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    /// <summary>
    /// Chooses both the comparison branch in Evaluate and the operator written by SelectorText.
    /// </summary>
    public MatchingType MatchMode
    {
        get
        {
            return this.matchingType;
        }
        set
        {
            this.matchingType = value;
        }
    }

    /// <summary>
    /// Test whether the element of the given context holds an attribute that satisfies the criteria of the current seclector.
    /// </summary>
    /// <param name="context">The context holding the element to test.</param>
    /// <returns>Whether the given element can satify the criteria of this Selector.</returns>
    internal override bool Matches(ActionContext2 context)
    {
        ElementNode element = context.aiwp();
        // When this check fails, no attributes are examined at all.
        if (!ActionName.iwm(element, LocalName))
        {
            return false;
        }

        // Stops at the first attribute that passes, so the result is true only if at least one
        // attribute satisfies Evaluate.
        foreach (AttributeNode attribute in ActionName.iwh(element, LocalName))
        {
            if (Evaluate(attribute, context))
            {
                return true;
            }
        }
        return false;
    }

    private bool Evaluate(AttributeNode attribute, ActionContext2 context)
    {
        // The namespace is tested before the value, so an attribute in the wrong namespace is
        // rejected whatever its text.
        if (!MatchesAttributeNamespace(attribute, context))
        {
            return false;
        }
        string str = attribute.ixf();
        StringComparison ordinal = StringComparison.Ordinal;
        switch (this.matchingType)
        {
            case MatchingType.EqualName:
                // Presence alone is enough here: the stored value is ignored.
                return true;
            case MatchingType.EqualValue:
                return str.Equals(this.value);
            case MatchingType.InList:
                {
                    // Splits only on spaces and drops empty entries, so "a  b" gives "a" and "b".
                    string[] strArray = str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // An empty value, or one containing a space, can never equal a single list
                    // item, so it is rejected outright.
                    if (string.IsNullOrEmpty(this.value) || this.value.Contains(" "))
                    {
                        return false;
                    }
                    foreach (string local in strArray)
                    {
                        if (local.Equals(this.value, ordinal))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            case MatchingType.Hyphenated:
                // Tracing value "en": "e" is too short, "en" matches exactly, "en-US" matches
                // because index 2 is '-', and "english" fails.
                if (str.Length < this.value.Length)
                {
                    return false;
                }
                if (str.Length == this.value.Length)
                {
                    return str.Equals(this.value, ordinal);
                }
                if (!str.StartsWith(this.value, ordinal))
                {
                    return false;
                }
                // The length checks above ensure this index lies inside str.
                return str[this.value.Length] == '-';
            case MatchingType.BeginsWith:
                // An empty value matches nothing for the prefix, suffix and substring modes.
                if (string.IsNullOrEmpty(this.value))
                {
                    return false;
                }
                return str.StartsWith(this.value, ordinal);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(this.value))
                {
                    return false;
                }
                return str.EndsWith(this.value, ordinal);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(this.value))
                {
                    return false;
                }
                return str.Contains(this.value);
            default:
                return false;
        }
    }

    internal override string SelectorText
    {
        get
        {
            // The value is written unquoted after the operator, and any unlisted mode falls back
            // to the base selector text.
            switch (matchingType)
            {
                case MatchingType.EqualName:
                    return string.Format("[{0}]", iwj());
                case MatchingType.EqualValue:
                    return string.Format("[{0}={1}]", iwj(), AttributeName);
                case MatchingType.InList:
                    return string.Format("[{0}~={1}]", iwj(), AttributeName);
                case MatchingType.Hyphenated:
                    return string.Format("[{0}|={1}]", iwj(), AttributeName);
                case MatchingType.BeginsWith:
                    return string.Format("[{0}^={1}]", iwj(), AttributeName);
                case MatchingType.EndsWith:
                    return string.Format("[{0}$={1}]", iwj(), AttributeName);
                case MatchingType.Contains:
                    return string.Format("[{0}*={1}]", iwj(), AttributeName);
                default:
                    break;
            }
            return base.SelectorText;
        }
    }
    /// <summary>
    /// The vlaue part of the criteria.
    /// </summary>
    private string value;
    private MatchingType matchingType;
}
