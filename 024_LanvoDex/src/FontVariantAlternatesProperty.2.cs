/*
 * Parses and holds the FontVariantAlternates CSS property, whose initial value is
 * FontVariantAlternatesValue.NormalValue. Parsing checks the start of the token list, then wraps
 * the first token in a FontVariantAlternatesValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantAlternatesProperty : CssProperty<FontVariantAlternatesValue>
{
    internal FontVariantAlternatesProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.FontVariantAlternates, expression, style)
    {

    }

    internal FontVariantAlternatesProperty(FontVariantAlternatesValue value)
        : base(PropertyType.FontVariantAlternates, value)
    {

    }

    private FontVariantAlternatesProperty()
    {

    }

    internal override FontVariantAlternatesValue Parse( IList<ComponentValue2> list)
    {
        CssTokenReader parser = new CssTokenReader(Expression, list);
        // This runs before BaseToken is read, so the value is built only after this check on the
        // token list has been made.
        parser.ValidateStart();
        return new FontVariantAlternatesValue(parser.BaseToken);
    }

    protected override CssProperty<FontVariantAlternatesValue> CreateInstance()
    {
        return new FontVariantAlternatesProperty();
    }

    public static FontVariantAlternatesProperty CreateInitial()
    {
        return new FontVariantAlternatesProperty(FontVariantAlternatesValue.NormalValue);
    }
}
