/*
 * Holds column-span as a CssStructValue over the ColumnSpan enum, built from tokens or from a
 * value. CreateInstance uses the private empty constructor, and DefaultColumnSpan makes a new
 * instance set to One on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

// http://www.w3.org/TR/css3-multicol/#column-span
internal class ColumnSpanProperty : CssStructValue<ColumnSpan>
{
    internal ColumnSpanProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.ColumnSpan, reader, tokens)
    {
    }

    internal ColumnSpanProperty(ColumnSpan value)
        : base (PropertyType.ColumnSpan, value)
    {
    }

    ColumnSpanProperty()
    {
    }

    protected override CssPropertyValue<StructValue<ColumnSpan>> CreateInstance()
    {
        return new ColumnSpanProperty();
    }

    public static ColumnSpanProperty DefaultColumnSpan
    {
        get
        {
            return new ColumnSpanProperty(ColumnSpan.One);
        }
    }
}
