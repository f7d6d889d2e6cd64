/*
 * Base for properties whose value is a single enum keyword. Token input is parsed into a
 * KeywordValue<T> that pairs the raw token with the matching member of T, or a keyword can be
 * given directly.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal abstract class KeywordProperty<T> : TypedProperty<KeywordValue<T>> where T : struct
{
    internal KeywordProperty(PropertyType propertyType, TokenReader originUsingCss, IList<TokenReader> values)
        : base(propertyType, originUsingCss, values) { }

    internal KeywordProperty(PropertyType propertyType, KeywordValue<T> hdr)
        : base(propertyType, hdr) { }

    internal KeywordProperty(PropertyType propertyType, T keyword)
        : this(propertyType, new KeywordValue<T>(TokenReader.CreateEmpty(), keyword)) { }

    protected KeywordProperty() { }

    internal override KeywordValue<T> Header(IList<TokenReader> values)
    {
        var parser = new ValueParser2(originUsingCss, values);
        parser.Parse();
        cssType = parser.GetPropertyType();

        T keyword;
        // An unknown keyword stops construction with an exception holding the raw value, so no
        // unparsed header remains.
        if (!new EnumParser<T>().TryParse(parser.GetValue(), out keyword))
        {
            throw new CssParseException(parser.GetValue());
        }
        return new KeywordValue<T>(parser.GetValue(), keyword);
    }
}
