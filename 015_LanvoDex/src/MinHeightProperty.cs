/*
 * Parses min-height declarations into a NumberProperty that pairs the first value token with the
 * CssLength read from it. The default is a zero NumberProperty, created anew on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

// http://www.w3.org/TR/CSS21/visudet.html#propdef-min-height
// http://www.w3.org/TR/css3-box/#min-height
internal class MinHeightProperty : CssPropertyValue<NumberProperty>
{
    internal MinHeightProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.MinHeight, reader, tokens)
    {
    }

    internal MinHeightProperty(NumberProperty percentOrLength)
        : base (PropertyType.MinHeight, percentOrLength)
    {
    }

    MinHeightProperty()
    {
    }

    /// <summary>
    /// Gives the base class an empty instance of this same type to fill.
    /// </summary>
    /// <summary>
    /// A length.
    /// </summary>
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        // The values are validated before any parsing. After that only FirstValue is read, so
        // later tokens do not change the result.
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        CssLength length;
        // When the first value cannot be read as a length, the exception points at that token
        // rather than at the declaration reader.
        if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new NumberProperty(values.FirstValue, length);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new MinHeightProperty();
    }

    public static MinHeightProperty DefaultMinHeight
    {
        get
        {
            return new MinHeightProperty(NumberProperty.CreateZero());
        }
    }
}
