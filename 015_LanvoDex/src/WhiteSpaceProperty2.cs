/*
 * Holds white-space as a CssStructValue over the WhiteSpace enum, built from tokens or from a
 * value. DefaultWhiteSpace returns a new Normal instance on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WhiteSpaceProperty2 : CssStructValue<WhiteSpace>
{
    internal WhiteSpaceProperty2(Token reader, IList<Token> tokens)
        : base (PropertyType.WhiteSpace, reader, tokens)
    {
    }

    internal WhiteSpaceProperty2(WhiteSpace value)
        : base (PropertyType.WhiteSpace, value)
    {
    }

    WhiteSpaceProperty2()
    {
    }

    protected override CssPropertyValue<StructValue<WhiteSpace>> CreateInstance()
    {
        return new WhiteSpaceProperty2();
    }

    public static WhiteSpaceProperty2 DefaultWhiteSpace
    {
        get
        {
            return new WhiteSpaceProperty2(WhiteSpace.Normal);
        }
    }
}
