/*
 * Parses the vertical-align property from one value token into either a keyword or a length. Parse
 * lets PropertyValueReader handle the token list and the important flag. It then sends the single
 * token to EnumParser when its kind is one of eight alignment keywords, and to CssLengthParser
 * otherwise.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class VerticalAlignProperty : ValueProperty<VerticalAlignValue>
{
    internal VerticalAlignProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.VerticalAlign, token, tokens)
    {

    }
    internal VerticalAlignProperty(VerticalAlignValue value) : base(PropertyType.VerticalAlign, value)
    {

    }
    VerticalAlignProperty()
    {

    }
    internal override VerticalAlignValue Parse(IList<TokenReader> tokens)
    {
        PropertyValueReader reader = new PropertyValueReader(NameToken(), tokens);
        reader.Read();
        // The important flag is stored before the value is checked, so it stays set even when
        // parsing then throws.
        base.SetImportant(reader.IsImportant());
        TokenType tokenType = reader.SingleToken().Kind();
        if (tokenType == TokenType.KeywordTop || tokenType == TokenType.KeywordBottom || tokenType == TokenType.KeywordBaseline || tokenType == TokenType.KeywordMiddle || tokenType == TokenType.KeywordSub || tokenType == TokenType.KeywordSuper || tokenType == TokenType.KeywordTextTop || tokenType == TokenType.KeywordTextBottom)
        {
            VerticalAlign verticalAlign;
            if (new EnumParser<VerticalAlign>().TryParse(reader.SingleToken(), out verticalAlign))
            {
                return new VerticalAlignValue(reader.SingleToken(), verticalAlign);
            }
            throw new ParseException(reader.SingleToken());
        }
        else
        {
            // Any kind outside the keyword list, other keywords included, is tried as a length, so
            // an unlisted keyword fails here with ParseException at that token.
            CssLength length;
            if (new CssLengthParser().TryParse(reader.SingleToken(), out length))
            {
                return new VerticalAlignValue(reader.SingleToken(), length);
            }
            throw new ParseException(reader.SingleToken());
        }
    }
    protected override ValueProperty<VerticalAlignValue> CreateInstance()
    {
        return new VerticalAlignProperty();
    }
    public static VerticalAlignProperty Default()
    {
        return new VerticalAlignProperty(VerticalAlignValue.Default());
    }
}
