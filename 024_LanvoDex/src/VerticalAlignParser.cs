/*
 * Parses the vertical-align property into a VerticalAlignValue that holds either a keyword or a
 * length, with VerticalAlignValue.Initial() as the initial value. Header takes one token from
 * ValueParser2 and checks its token type against eight keyword types. Only tokens of other types
 * are tried with LengthParser, and a token that matches neither raises CssParseException.
 */
#region NameSpaces

using System;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper;
using System.Collections;

#endregion

internal class VerticalAlignParser : TypedProperty<VerticalAlignValue>
{

    #region Constructors (3)

    internal VerticalAlignParser(TokenReader token, IList<TokenReader> followingTokens)
        : base(PropertyType.VerticalAlign, token, followingTokens)
    { }

    internal VerticalAlignParser(VerticalAlignValue value)
        : base(PropertyType.VerticalAlign, value)
    { }

    private VerticalAlignParser()
    { }

    #endregion Constructors

    #region Methods (3)

    // Public Methods (1) 

    public static VerticalAlignParser CreateInitial()
    {
        return new VerticalAlignParser(VerticalAlignValue.Initial());
    }

    // Internal Methods (1) 

    internal override VerticalAlignValue Header(IList<TokenReader> followingTokens)
    {
        ValueParser2 tokenQueue = new ValueParser2(LineInfo, followingTokens);
        // Dequeue has to run before CurrentToken is read; the remaining tokens go to Add instead
        // of being parsed here.
        tokenQueue.Dequeue();
        Add(tokenQueue.FollowingTokens);

        LanvoDex.General.Paper.Css.Model.VerticalAlign keyword;
        // Switching on token type first means KeywordParser only sees tokens already known to be
        // vertical-align keywords. A keyword type that it still cannot map throws instead of
        // falling through to the length path.
        switch (tokenQueue.CurrentToken.Type)
        {
            case TokenType.KeywordTop:
            case TokenType.KeywordBottom:
            case TokenType.KeywordSub:
            case TokenType.KeywordSuper:
            case TokenType.KeywordBaseline:
            case TokenType.KeywordMiddle:
            case TokenType.KeywordTextTop:
            case TokenType.KeywordTextBottom:
                if (new KeywordParser<LanvoDex.General.Paper.Css.Model.VerticalAlign>().TryParse(tokenQueue.CurrentToken, out keyword))
                    return new VerticalAlignValue(tokenQueue.CurrentToken, keyword);
                throw new CssParseException(tokenQueue.CurrentToken);
        }

        CssLength percentage;
        // Reached for every non-keyword token type; whatever LengthParser accepts is stored as a
        // CssLength.
        if (new LengthParser().TryParse(tokenQueue.CurrentToken, out percentage))
            return new VerticalAlignValue(tokenQueue.CurrentToken, percentage);

        throw new CssParseException(tokenQueue.CurrentToken);
    }

    // Protected Methods (1) 

    protected override TypedProperty<VerticalAlignValue> CreateEmpty()
    {
        return new VerticalAlignParser();
    }

    #endregion Methods
}
