/*
 * Parses the text-indent property from its token list into a single length, stored as a
 * FlexBasisValue, with zero as the initial value. Header takes one token from ValueParser2 and
 * hands the remaining tokens to Add. A token that LengthParser rejects raises CssParseException.
 */
#region NameSpaces

using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper;

#endregion

internal class TextIndentParser : TypedProperty<FlexBasisValue>
{
    #region Constructors
    internal TextIndentParser(TokenReader token, IList<TokenReader> followingTokens)
        : base(PropertyType.TextIndent, token, followingTokens)
    { }

    internal TextIndentParser(FlexBasisValue value)
        : base(PropertyType.TextIndent, value)
    { }
    private TextIndentParser()
    { }
    #endregion

    #region Public Methods

    public static TextIndentParser CreateInitial()
    {
        return new TextIndentParser(FlexBasisValue.Zero());
    }

    #endregion

    #region Internal Methods

    internal override FlexBasisValue Header(IList<TokenReader> followingTokens)
    {
        ValueParser2 tokenQueue = new ValueParser2(LineInfo, followingTokens);
        // Dequeue must run first so that CurrentToken holds the value token; the tokens left after
        // it are then passed to Add instead of being parsed here.
        tokenQueue.Dequeue();
        Add(tokenQueue.FollowingTokens);

        CssLength length;
        if (!new LengthParser().TryParse(tokenQueue.CurrentToken, out length))
        {
            throw new CssParseException(tokenQueue.CurrentToken);
        }
        return new FlexBasisValue(tokenQueue.CurrentToken, length);
    }

    #endregion

    #region Protected Methods

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new TextIndentParser();
    }

    #endregion
}
