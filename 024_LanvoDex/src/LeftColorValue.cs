/*
 * Holds the border-left-color longhand as a BorderColorValue. Parse reads one token through
 * DeclarationValues, turns it into a ParsedValue with ValueParser, and throws ParseException2 if
 * that fails. The Color and ParsedValue constructors wrap a ready value together with the token
 * from CssToken.zcy().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class represents the <code>border-left-color</code> property.
/// </summary>
internal class LeftColorValue : PropertyBase<BorderColorValue>
{
    #region Constructor

    internal LeftColorValue(CssToken definition, IList<CssToken> definitions) : base(PropertyType.BorderLeftColor, definition, definitions) { }

    internal LeftColorValue(System.Drawing.Color color)
        : base(PropertyType.BorderLeftColor, new BorderColorValue(CssToken.zcy(), color))
    { }

    internal LeftColorValue(ParsedValue value)
        : base(PropertyType.BorderLeftColor, new BorderColorValue(CssToken.zcy(), value))
    { }

    private LeftColorValue() { }

    #endregion

    internal override BorderColorValue Parse(IList<CssToken> definitions)
    {
        DeclarationValues helper = new DeclarationValues(jrx(), definitions);
        helper.adwt();
        CssToken widthDefinition = helper.adwr();

        ParsedValue width;
        // A token that ValueParser cannot read stops parsing here, with that token attached to the
        // error. Otherwise width holds the parsed value, which is returned together with its
        // source token.
        if (!new ValueParser().__n5feceb66ffc86f38d952786c(widthDefinition, out width))
        {
            throw new ParseException2(widthDefinition);
        }

        jry(helper.adws());

        return new BorderColorValue(widthDefinition, width);
    }

    protected override PropertyBase<BorderColorValue> CreateInstance()
    {
        return new LeftColorValue();
    }

    internal static LeftColorValue CreateDefault()
    {
        // The default wraps a ParsedValue made with its parameterless constructor.
        return new LeftColorValue(new ParsedValue());
    }
}
