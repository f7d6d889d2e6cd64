/*
 * Represents the font-variant-alternates CSS property as a FontVariantValue. The value can come
 * from tokens, from a ready value, or from Initial, which uses FontVariantValue.Initial(). Parse
 * runs a ValueParser named after the property and wraps whatever value that parser returns.
 */
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantAlternatesProperty : ValueProperty<FontVariantValue>
{
    internal FontVariantAlternatesProperty(TokenReader reader, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, reader, tokens)
    {
    }
    internal FontVariantAlternatesProperty(FontVariantValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, value)
    {
    }

    private FontVariantAlternatesProperty()
    {
    }

    internal override FontVariantValue Parse(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser vs = new ValueParser(GetPropertyName(), tokens);
        vs.Parse();

        return new FontVariantValue(vs.GetValue());
    }

    /// <summary>
    /// Gives the generic base a new, empty object of this concrete type through the private
    /// constructor.
    /// </summary>
    protected override ValueProperty<FontVariantValue> CreateInstance()
    {
        return new FontVariantAlternatesProperty();
    }

    public static FontVariantAlternatesProperty Initial()
    {
        return new FontVariantAlternatesProperty(FontVariantValue.Initial());
    }
}
