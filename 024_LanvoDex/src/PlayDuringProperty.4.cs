/*
 * Parses the play-during CSS property into a PlayDuringValue. CreateSpecifiedValue reads the first
 * token as the keyword none, the keyword auto, or a URL. After a URL it accepts nothing more, an
 * important marker, or one UrlAttributeType keyword, and it throws CssParseException otherwise.
 * InitialPlayDuring yields PlayDuringValue.None.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PlayDuringProperty : CssProperty<PlayDuringValue>
{
    #region · Constructor ·

    internal PlayDuringProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.PlayDuring, token, tokenList)
    {
    }

    internal PlayDuringProperty(PlayDuringValue playDuring)
        : base(PropertyType.PlayDuring, playDuring)
    {
    }

    private PlayDuringProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    internal override PlayDuringValue CreateSpecifiedValue(IList<ComponentValue2> tokenList)
    {
        string ulrValue;
        var tokenParser = new CssTokenReader(Token, tokenList);
        var tokenType = tokenParser.Current.Type;
        // Keywords are checked before the URL parser, and either keyword ends parsing whatever
        // tokens follow.
        if (tokenType == TokenType.KeywordNone)
        {
            return PlayDuringValue.CreateKeyword_None(tokenParser.Current);
        }

        if (tokenType == TokenType.KeywordAuto)
        {
            return PlayDuringValue.CreateKeyword_Auto(tokenParser.Current);
        }

        // A first token that is neither keyword nor a URL fails the whole declaration.
        if (!new UrlParser().TryParse(tokenParser.Current, out ulrValue))
        {
            throw new CssParseException(tokenParser.Current);
        }

        // A lone URL produces a value with no attribute keyword.
        if (tokenList.Count <= 1)
        {
            return new PlayDuringValue(tokenParser.Current, ulrValue);
        }

        ComponentValue2 token = tokenList[1];
        // An important marker right after the URL ends the value and is not read as an attribute
        // keyword.
        if (token.Type == TokenType.Important)
        {
            return new PlayDuringValue(tokenParser.Current, ulrValue);
        }

        PlayDuringValue.UrlAttributeType valueKeyType;
        // Only the second token is inspected, and any tokens after it are not read here.
        if (new KeywordParser<PlayDuringValue.UrlAttributeType>().TryParseKeyword(token, out valueKeyType))
        {
            return new PlayDuringValue(tokenParser.Current, ulrValue, valueKeyType);
        }

        throw new CssParseException(token);
    }

    protected override CssProperty<PlayDuringValue> CreateEmptyInstance()
    {
        return new PlayDuringProperty();
    }

    #endregion

    #region · Static ·

    public static PlayDuringProperty InitialPlayDuring
    {
        get { return new PlayDuringProperty(PlayDuringValue.None); }
    }

    #endregion
}
