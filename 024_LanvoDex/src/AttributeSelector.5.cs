/*
 * Checks whether an element has an attribute that meets an attribute-selector condition, and
 * writes that condition back out in bracket notation. HandlersFor first asks CssHelpers.iis
 * whether the element's attribute collection qualifies for nnj(), then walks the attributes
 * CssHelpers.iin yields and stops at the first one IsMatch accepts. IsMatch compares the
 * attribute's value with AttrValue according to TypeValue, and ToTestString formats the same two
 * properties.
 */
using System;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

internal class AttributeSelector : SelectorBase
{
    public AttributeSelector(CssContext context)
        : base(context)
    {
    }

    public string AttrValue
    {
        get;
        set;
    }

    public MatchingType TypeValue
    {
        get;
        set;
    }

    internal override bool HandlersFor(ElementNode element)
    {
        ElementCollection attributes = element.afrc();
        // A rejected collection ends the check before any attribute is compared.
        if (!CssHelpers.iis(attributes, nnj()))
        {
            return false;
        }

        // The first accepted attribute wins, and an empty sequence yields false.
        foreach (var item in CssHelpers.iin(attributes, nnj()))
        {
            if (this.IsMatch(item, element))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsMatch(ElementAttribute attribute, ElementNode element)
    {
        // An attribute failing nni is rejected before its value is read.
        if (!nni(attribute, element))
            return false;

        var value = attribute.ijl();
        var comparison = StringComparison.Ordinal;
        switch (TypeValue)
        {
            case MatchingType.EqualName:
                // Once nni passes, presence alone matches and the value is ignored.
                return true;

            case MatchingType.EqualValue:
                return value.Equals(AttrValue);

            case MatchingType.InList:
                {
                    // Empty entries are dropped, so "a  b" gives ["a","b"] and AttrValue "b"
                    // matches; an empty AttrValue or one containing a space can never equal a
                    // token.
                    string[] parts = value.Split(new string[] { Symbols.SpaceString }, StringSplitOptions.RemoveEmptyEntries);

                    if (String.IsNullOrEmpty(AttrValue))
                        return false;

                    if (AttrValue.Contains(Symbols.SpaceString))
                        return false;

                    foreach (string part in parts)
                    {
                        if (part.Equals(AttrValue, comparison))
                            return true;
                    }

                    return false;
                }

            case MatchingType.Hyphenated:
                // Example with AttrValue "en": "e" fails on length, "en" matches exactly, "en-US"
                // matches, "english" fails because index 2 is 'g'; the length checks keep that
                // index in range.
                if (value.Length < AttrValue.Length)
                    return false;

                if (value.Length == AttrValue.Length)
                    return value.Equals(AttrValue, comparison);

                if (value.StartsWith(AttrValue, comparison))
                    return value[AttrValue.Length] == '-';

                return false;

            case MatchingType.BeginsWith:
                // An empty AttrValue fails here and in the next two cases, so it never matches
                // every value.
                if (string.IsNullOrEmpty(AttrValue))
                    return false;

                return value.StartsWith(AttrValue, comparison);

            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(AttrValue))
                    return false;

                return value.EndsWith(AttrValue, comparison);

            case MatchingType.Contains:
                if (string.IsNullOrEmpty(AttrValue))
                    return false;

                return value.Contains(AttrValue);

            default:
                return false;
        }
    }

    internal override string ToTestString
    {
        get
        {
            // For example, BeginsWith with AttrValue "x" renders as [name^='x'], with iip()
            // filling the name.
            switch (TypeValue)
            {
                case MatchingType.EqualName:
                    return String.Format("[{0}]", iip());

                case MatchingType.EqualValue:
                    return String.Format("[{0}='{1}']", iip(), AttrValue);

                case MatchingType.InList:
                    return String.Format("[{0}~='{1}']", iip(), AttrValue);

                case MatchingType.Hyphenated:
                    return String.Format("[{0}|='{1}']", iip(), AttrValue);

                case MatchingType.BeginsWith:
                    return String.Format("[{0}^='{1}']", iip(), AttrValue);

                case MatchingType.EndsWith:
                    return String.Format("[{0}$='{1}']", iip(), AttrValue);

                case MatchingType.Contains:
                    return String.Format("[{0}*='{1}']", iip(), AttrValue);

                default:
                    return base.ToTestString;
            }
        }
    }

}
