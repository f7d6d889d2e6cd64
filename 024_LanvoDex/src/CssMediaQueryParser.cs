/*
 * Parses the query list of a CSS @media rule from a token enumerator into one IAcceptor per
 * comma-separated query. ParseMediaQueryList drives the loop and, on UrlParseException, skips the
 * bad query to the next comma. ParseMediaQueryWithAnd reads one query plus an optional trailing
 * "and" feature. ParseMediaQuery handles media types and the "not"/"only" prefixes, and ParseMedia
 * reads parenthesised features with their own "and" chains. When parsing ends at "{", that token
 * is left current for the caller.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class CssMediaQueryParser
{
    #region CSS Grammar

    /**
     * media
     * : MEDIA_SYM medium [ COMMA medium ]*
     * LBRACE S* ruleset* '}' S*
     * ;
     */

    /**
     * <pre>
     * @media tv
     * @media screen, print
     * @media tv and (min-width: 801px)
     * </pre>
     */
    public IList<IAcceptor> ParseMediaQueryList(CssTokenEnumerator parser)
    {
        ParseModeScope.ajmb(parser, ParseModeScope.Use.MediaRules);
        List<IAcceptor> commaList = new List<IAcceptor>();

        // Each pass advances first. The first pass lands on the first query token, and later
        // passes step past the comma the previous query stopped on. If input ends, the list read
        // so far is returned, which is empty if no query was read.
        while (parser.AdvanceToken(true))
        {
            try
            {
                MediaQuery2 list = ParseMediaQueryWithAnd(parser);
                commaList.Add((IAcceptor)list);

                // Shall be {
                if (TokenType.LeftCurlyBracket == parser.apfp().zcw())
                {
                    break;
                }
            }
            catch (UrlParseException)
            {
                // A bad query is skipped up to the next "," ; "{" or the end stops the list.
                if (!(parser.MoveTo(new[] { TokenType.Comma, TokenType.LeftCurlyBracket }) &&
                    parser.apfp().zcw() != TokenType.LeftCurlyBracket))
                {
                    break;
                }
            }
        }

        // For "screen, print {" this holds two MediaTypeQuery entries: screen stops on the comma,
        // the loop steps to print, and print stops on "{".
        return commaList;
    }

    /**
     * <pre>- query and feature1 and feature2 ...</pre>
     */
    private MediaQuery2 ParseMediaQueryWithAnd(CssTokenEnumerator parser)
    {
        // For a media type, ParseMediaQuery leaves the enumerator on the type token, so the
        // advance below reaches the token after it.
        MediaQuery2 list = ParseMediaQuery(parser);

        if (!parser.AdvanceToken(true))
        {
            return list;
        }

        if (TokenType.Comma == parser.apfp().zcw())
        {
            return list;
        }

        if (TokenType.LeftCurlyBracket == parser.apfp().zcw())
        {
            return list;
        }

        // Any token other than ",", "{" or "and" is an error for this query, and
        // ParseMediaQueryList handles the thrown exception.
        if (TokenType.And != parser.apfp().zcw())
        {
            throw new UrlParseException(parser.apfp());
        }

        parser.AdvanceToken(true);
        // After "and" only a parenthesised feature is accepted, as in "tv and (min-width: 801px)";
        // the result is folded into the query by jun.
        list = list.jun(ParseMedia(parser));
        return list;
    }

    /**
     * 
     * : [ ONLY | NOT ]? MEDIA_TYPE
     * | "(" media_feature ")"
     * ;
     * 
     * <pre>
     * tv
     * (min-width: 801px)
     * </pre>
     */
    private MediaQuery2 ParseMediaQuery(CssTokenEnumerator parser)
    {
        MediaQuery2 media;
        switch (parser.apfp().zcw())
        {
            case TokenType.KeywordAll:
            case TokenType.KeywordBraille:
            case TokenType.KeywordEmbossed:
            case TokenType.KeywordHandheld:
            case TokenType.KeywordPrint :
            case TokenType.KeywordProjection:
            case TokenType.KeywordScreen:
            case TokenType.KeywordSpeech:
            case TokenType.KeywordTty:
            case TokenType.KeywordTv:
                // The type token is converted to MediaType but not consumed; the caller advances
                // past it.
                MediaType mediaType =
                    EnumConverter.xgk<MediaType>().__n5feceb66ffc86f38d952786c(parser.apfp());
                return new MediaTypeQuery(mediaType);

            case TokenType.LeftRoundBracket:
                return ParseMedia(parser);

            // The "not" token is skipped, the rest is parsed recursively and jum is applied to the
            // result; "only" below is skipped and changes nothing.
            case TokenType.Not :
                parser.AdvanceToken(true);
                media = ParseMediaQuery(parser);
                media = media.jum();
                return media;

            case TokenType.Only :
                parser.AdvanceToken(true);
                media = ParseMediaQuery(parser);
                return media;

            default:
                throw new UrlParseException(parser.apfp());
        }
    }

    /// <summary>
    /// Reads "(" name [":" value] ")", then stops at end, "," or "{", or follows "and" into another
    /// feature. "(a) and (b) and (c)" recurses once per "and", with each result joined by jun.
    /// </summary>
    private MediaQuery2 ParseMedia(CssTokenEnumerator parser)
    {
        CssTokenReader featureName;
        CssTokenReader value = null;
        MediaQuery2 media;

        if (TokenType.LeftRoundBracket != parser.apfp().zcw())
        {
            throw new UrlParseException(parser.apfp());
        }

        parser.AdvanceToken(true);
        featureName = parser.apfp();
        parser.AdvanceToken(true);

        // Shall be ":" and a value
        if (TokenType.Colon == parser.apfp().zcw())
        {
            parser.AdvanceToken(true);
            value = parser.apfp();
            parser.AdvanceToken(true);
        }

        // Shall be ")"
        if (TokenType.RigthRoundBracket != parser.apfp().zcw())
        {
            throw new UrlParseException(parser.apfp());
        }

        // A feature without a colon, such as "(color)", uses the one-argument juq overload.
        if (value == null)
        {
            media = MediaFactory.juq(featureName);
        }
        else
        {
            media = MediaFactory.juq(featureName, value);
        }

        if (!parser.AdvanceToken(true))
        {
            return media;
        }

        if (TokenType.Comma == parser.apfp().zcw())
        {
            return media;
        }

        if (TokenType.LeftCurlyBracket == parser.apfp().zcw())
        {
            return media;
        }

        if (TokenType.And != parser.apfp().zcw())
        {
            throw new UrlParseException(parser.apfp());
        }

        parser.AdvanceToken(true);
        media = media.jun(ParseMedia(parser));
        return media;
    }
    #endregion
}
