/*
 * Decides whether an element satisfies a CSS-style attribute selector and renders that selector
 * back as text. Two fields of this partial class hold the state: nmk is the value to compare
 * against and nml the MatchingType, each read and written through a pair of methods. Matches takes
 * the element from the context and checks it with ActionFilterBase.ihu and nmi(). It then hands
 * each attribute from ActionFilterBase.ihp to MatchesAttribute, which gates on nmh before
 * comparing the attribute value by the matching mode.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This kind of selector matches an attribute value according to the
/// <see cref="MatchingType"/>
/// </summary>
internal partial class AttributeMatcher : AttributeSequence
{
    public AttributeMatcher(CssToken token)
        : base(token)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string SelectorValue()
    {
        return nmk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SelectorValue(string value)
    {
        nmk = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MatchingType Matching()
    {
        return nml;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Matching(MatchingType value)
    {
        nml = value;
    }

    /// <summary>
    /// Stops at the first attribute that passes MatchesAttribute; an element failing the ihu check,
    /// or having no passing attribute, yields false.
    /// </summary>
    internal override bool Matches(MatchContext context)
    {
        ElementNode2 element = context.afqd();
        if (!ActionFilterBase.ihu(element, nmi()))
        {
            return false;
        }

        foreach (AttributeWrapper attribute in ActionFilterBase.ihp(element, nmi()))
        {
            if (this.MatchesAttribute(attribute, context))
            {
                return true;
            }
        }

        return false;
    }

    private bool MatchesAttribute(AttributeWrapper attribute, MatchContext context)
    {
        if (!nmh(attribute, context))
        {
            return false;
        }

        // Every comparison below is ordinal, so a difference in letter case alone is a mismatch.
        string value = attribute.iin();
        StringComparison comparison = StringComparison.Ordinal;
        switch (this.Matching())
        {
            // Only the nmh check above decides this mode; the attribute value is not inspected.
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                return value.Equals(this.SelectorValue());
            case MatchingType.InList:
                // Empty pieces are dropped, so a run of separators never produces an empty item to
                // compare against.
                string[] items = value.Split(new string[] { PdfNamedAction.b("", 4) }, StringSplitOptions.RemoveEmptyEntries);
                // An empty selector value, or one containing the separator, can never equal a
                // split piece, so both cases return false early.
                if (string.IsNullOrEmpty(this.SelectorValue()))
                {
                    return false;
                }

                if (this.SelectorValue().Contains(PdfNamedAction.b("", 4)))
                {
                    return false;
                }

                foreach (string item in items)
                {
                    if (item.Equals(this.SelectorValue(), comparison))
                    {
                        return true;
                    }
                }

                return false;
            // Example with selector "en": "en" matches by equality, "en-US" matches because the
            // character at index 2 is '-', "english" fails on 'g', and "e" fails the length check.
            // That check also keeps the index below within range.
            case MatchingType.Hyphenated:
                if (value.Length < this.SelectorValue().Length)
                {
                    return false;
                }

                if (value.Length == this.SelectorValue().Length)
                {
                    return value.Equals(this.SelectorValue(), comparison);
                }

                if (value.StartsWith(this.SelectorValue(), comparison))
                {
                    return value[this.SelectorValue().Length] == '-';
                }

                return false;
            // For these three modes an empty selector value is rejected rather than matching every
            // value.
            case MatchingType.BeginsWith:
                if (string.IsNullOrEmpty(this.SelectorValue()))
                {
                    return false;
                }

                return value.StartsWith(this.SelectorValue(), comparison);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(this.SelectorValue()))
                {
                    return false;
                }

                return value.EndsWith(this.SelectorValue(), comparison);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(this.SelectorValue()))
                {
                    return false;
                }

                return value.Contains(this.SelectorValue());
            default:
                return false;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string SelectorText()
    {
        // Each mode fills its own format string with ihr() and, except for EqualName, the selector
        // value; InList quotes the value after "~=". Any other mode falls back to the base class
        // text.
        switch (this.Matching())
        {
            case MatchingType.EqualName:
                return string.Format(PdfNamedAction.b("", 4), ihr());
            case MatchingType.EqualValue:
                return string.Format(PdfNamedAction.b("", 4), ihr(), this.SelectorValue());
            case MatchingType.InList:
                return string.Format("[{0}~='{1}']", ihr(), this.SelectorValue());
            case MatchingType.Hyphenated:
                return string.Format(PdfNamedAction.b("", 4), ihr(), this.SelectorValue());
            case MatchingType.BeginsWith:
                return string.Format(PdfNamedAction.b("", 4), ihr(), this.SelectorValue());
            case MatchingType.EndsWith:
                return string.Format(PdfNamedAction.b("", 4), ihr(), this.SelectorValue());
            case MatchingType.Contains:
                return string.Format(PdfNamedAction.b("", 4), ihr(), this.SelectorValue());
            default:
                return base.SelectorText();
        }
    }
}
