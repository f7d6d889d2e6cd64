/*
 * Holds text-underline-position as a CssStructValue over the TextUnderlinePosition enum, built
 * from tokens or from a value. DefaultTextUnderlinePosition returns a new Auto instance on each
 * read, and CreateInstance supplies an empty one through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextUnderlinePositionProperty : CssStructValue<TextUnderlinePosition>
{
    internal TextUnderlinePositionProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.TextUnderlinePosition, reader, tokens)
    {
    }

    internal TextUnderlinePositionProperty(TextUnderlinePosition value)
        : base (PropertyType.TextUnderlinePosition, value)
    {
    }

    TextUnderlinePositionProperty()
    {
    }

    protected override CssPropertyValue<StructValue<TextUnderlinePosition>> CreateInstance()
    {
        return new TextUnderlinePositionProperty();
    }

    public static TextUnderlinePositionProperty DefaultTextUnderlinePosition
    {
        get
        {
            return new TextUnderlinePositionProperty(TextUnderlinePosition.Auto);
        }
    }
}
