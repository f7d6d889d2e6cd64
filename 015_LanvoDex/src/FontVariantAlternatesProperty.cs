/*
 * Holds the FontVariantAlternates property. Declaration tokens pass through DeclarationValues and
 * are wrapped in a FontVariantAlternatesValue, and the default comes from
 * FontVariantAlternatesValue.CreateDefault.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class FontVariantAlternatesProperty : CssPropertyValue<FontVariantAlternatesValue>
{
    internal FontVariantAlternatesProperty(Token expression, IList<Token> original) : base(PropertyType.FontVariantAlternates, expression, original) { }
    internal FontVariantAlternatesProperty(FontVariantAlternatesValue FontVariantAlternates) : base(PropertyType.FontVariantAlternates, FontVariantAlternates) { }
    private FontVariantAlternatesProperty() { }
    /// <summary>
    /// Validate runs before FirstValue is read, so any exception it throws stops parsing before a
    /// value is built. Only the token from FirstValue goes into the result.
    /// </summary>
    internal override FontVariantAlternatesValue ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        parser.Validate();
        return new FontVariantAlternatesValue(parser.FirstValue);
    }
    protected override CssPropertyValue<FontVariantAlternatesValue> CreateInstance()
    {
        return new FontVariantAlternatesProperty();
    }
    /// <summary>
    /// The default value is built by FontVariantAlternatesValue itself, not by this class.
    /// </summary>
    public static FontVariantAlternatesProperty CreateDefault()
    {
        return new FontVariantAlternatesProperty(FontVariantAlternatesValue.CreateDefault());
    }
}
