/*
 * Defines font-family, whose value is a CssStringList made from the declaration tokens with commas
 * removed. It can be built from tokens, from a ready list, or from a token and a list.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class FontFamilyProperty : CssProperty<CssStringList>
{
    internal FontFamilyProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontFamily, left, right)
    {
    }

    internal FontFamilyProperty(CssStringList associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontFamily, associatedValue)
    {
    }

    internal FontFamilyProperty(ComponentValue2 left, CssStringList associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontFamily, left, associatedValue)
    {
    }

    private FontFamilyProperty()
    {
    }

    internal override CssStringList AggregateValue(IList<ComponentValue2> values)
    {
        // An empty value list is an error, reported with Base.
        if (values.Count == 0)
            throw new CssParseException(Base);

        // The cast needs values to be a List<ComponentValue2>, and RemoveAll changes that list in
        // place, so the caller's list loses its commas too. For example, Arial , serif becomes
        // Arial serif.
        List<ComponentValue2> list = (List<ComponentValue2>)values;
        list.RemoveAll(value => value.GetTokenType() == TokenType.Comma);
        return new CssStringList(values);
    }

    protected override CssProperty<CssStringList> CreateInstance()
    {
        return new FontFamilyProperty();
    }

    public static FontFamilyProperty CreateDefault
    {
        get
        {
            return new FontFamilyProperty(CssStringList.CreateEmpty());
        }
    }
}
