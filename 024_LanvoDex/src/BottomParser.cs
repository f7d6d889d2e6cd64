/*
 * Parses the bottom property from a single token: auto yields a BottomValue holding only the
 * token, and anything else must parse as a length or UrlParseException is thrown.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BottomParser : TypedCssProperty<BottomValue>
{
    #region constructors

    internal BottomParser(CssTokenReader value, IList<CssTokenReader> otherValues)
        : base(PropertyType.Bottom, value, otherValues)
    { }

    internal BottomParser(BottomValue initialValue)
        : base(PropertyType.Bottom, initialValue)
    { }

    private BottomParser()
    { }

    #endregion

    /// <summary>
    /// Reads one token, lets the base class check what remains, then chooses between the auto
    /// keyword and a length.
    /// </summary>
    internal override BottomValue ParseValue9(IList<CssTokenReader> values)
    {
        TokenReader parser = new TokenReader(base.Owner, values);
        parser.Read();
        base.CheckRemainingValue(parser.Remaining());
        CssTokenReader value = parser.Current();

        switch (value.Type)
        {
            case TokenType.KeywordAuto:
                return new BottomValue(value);

            // A token such as 10px becomes a BottomValue with a ComputedLength, and a token
            // NumberParser2 rejects ends parsing.
            default:
                ComputedLength length;
                if (new NumberParser2().TryParse(value, out length))
                {
                    return new BottomValue(value, length);
                }
                else
                {
                    throw new UrlParseException(value);
                }
        }
    }

    protected override TypedCssProperty<BottomValue> CreateParser()
    {
        return new BottomParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BottomParser DefaultBottomParser()
    { return new BottomParser(BottomValue.CreateDefault()); }
}
