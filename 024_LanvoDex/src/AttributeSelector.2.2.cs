/*
 * Matches a CSS attribute selector against a target. Matches looks up the target's properties
 * under the selector's Name through StyleSelector and succeeds as soon as one of them passes
 * Match. Match first requires CanMatch, then compares the property value with MatchValue according
 * to MatchType, mostly with ordinal comparison. CssText rebuilds the selector text from Label, the
 * operator and MatchValue. MatchValue and MatchType are plain settable fields, read afresh on
 * every match.
 */
using System;
using System.Linq;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents selector for CSS attribute.
/// </summary>
internal class AttributeSelector : SelectorBase
{
    private string matchValue;
    private MatchingType matchType;

    #region Construction

    public AttributeSelector(CssToken2 reader)
        : base(reader)
    {
    }

    #endregion Construction

    #region Public properties

    /// <summary>
    /// Gets or sets the value to compare with.
    /// </summary>
    public string MatchValue
    {
        get { return matchValue; }
        set { matchValue = value; }
    }

    /// <summary>
    /// Gets or sets the kind of comparison.
    /// </summary>
    public MatchingType MatchType
    {
        get { return matchType; }
        set { matchType = value; }
    }
    #endregion Public properties

    #region Internal Methods

    internal override bool Matches(ActionContext context)
    {
        ContextObject target = context.Target;
        // The HasProperty check guards the enumeration; a target without the property yields false
        // without examining any value.
        if (StyleSelector.HasProperty(target, Name))
        {
            foreach (StyleProperty property in StyleSelector.GetProperties(target, Name))
            {
                // One passing property is enough: with values "a" and "b" and EqualValue "b", the
                // loop returns true on the second.
                if (Match(property, context))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool Match(StyleProperty property, ActionContext context)
    {
        if (!CanMatch(property, context))
        {
            return false;
        }

        string inputValue = property.Value;
        // Ordinal means case-sensitive and culture-independent, so "EN" and "en" differ in every
        // branch that uses it.
        var comparisonType = StringComparison.Ordinal; 

        switch (MatchType)
        {
            // EqualName matches on the property's presence alone; its value is ignored.
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                // String.Equals without a comparison type is also ordinal, so case matters here as
                // well.
                return inputValue.Equals(MatchValue);
            case MatchingType.InList:
                // Only single spaces act as separators and empty parts are dropped, so "a  b"
                // gives {"a", "b"}, while a tab stays inside a word.
                string[] listedValues = inputValue.Split(new string[] {" "}, 
                                                         StringSplitOptions.RemoveEmptyEntries); 
                if (string.IsNullOrEmpty(MatchValue))
                {
                    return false;
                }
                // A value containing a space can never equal one of the split words, so it is
                // rejected before the loop.
                if (MatchValue.Contains(" "))
                {
                    return false;
                }
                foreach (string val in listedValues)
                {
                    if (val.Equals(MatchValue, comparisonType))
                    {
                        return true;
                    }
                }
                return false;
            case MatchingType.Hyphenated:
                // The value must equal MatchValue or start with it followed directly by '-'; with
                // "en": "en" and "en-US" match, "english" and "e" do not. The length checks keep
                // the index on the '-' test within range.
                if (inputValue.Length < MatchValue.Length)
                {
                    return false;
                }
                if (inputValue.Length == MatchValue.Length)
                {
                    return inputValue.Equals(MatchValue, comparisonType);
                }
                if (inputValue.StartsWith(MatchValue, comparisonType))
                {
                    return inputValue[MatchValue.Length] == '-';
                }
                return false;
            case MatchingType.BeginsWith:
                // An empty MatchValue is rejected for prefix, suffix and substring tests, since
                // the empty string would otherwise match every value.
                if(string.IsNullOrEmpty(MatchValue))
                {
                    return false;
                }
                return inputValue.StartsWith(MatchValue, comparisonType);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(MatchValue))
                {
                    return false;
                }
                return inputValue.EndsWith(MatchValue, comparisonType);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(MatchValue))
                {
                    return false;
                }
                // String.Contains compares ordinally, consistent with the other branches.
                return inputValue.Contains(MatchValue); 
        }

        // A MatchType without a case above never matches.
        return false; 
    }

    internal override string CssText
    {
        get
        {
            // MatchValue is inserted as stored, without quotes: Label "lang", Hyphenated, "en"
            // gives [lang|=en].
            switch (MatchType)
            {
                case MatchingType.EqualName:
                    return string.Format("[{0}]", Label);
                case MatchingType.EqualValue:
                    return string.Format("[{0}={1}]", Label, MatchValue);
                case MatchingType.InList:
                    return string.Format("[{0}~={1}]", Label, MatchValue);
                case MatchingType.Hyphenated:
                    return string.Format("[{0}|={1}]", Label, MatchValue);
                case MatchingType.BeginsWith:
                    return string.Format("[{0}^={1}]", Label, MatchValue);
                case MatchingType.EndsWith:
                    return string.Format("[{0}$={1}]", Label, MatchValue);
                case MatchingType.Contains:
                    return string.Format("[{0}*={1}]", Label, MatchValue); 
            }

            // Types not listed fall back to the base selector's text.
            return base.CssText;
        }
    }


    #endregion Internal Methods
}
