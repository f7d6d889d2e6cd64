/*
 * Parses a media query list from a token stream into MediaQuery objects and stops at the opening
 * curly bracket. ParseMediaQueries drives the loop and recovers from errors one query at a time.
 * ParseQuery reads one head term through ParseNext and then an optional 'and' chain.
 * ParseExpression reads parenthesised feature tests. All methods share the stream's current
 * position: each reads with Peek, advances with MoveNext(true), and reports errors as
 * CssParseException.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class MediaQueryParser
{
    public IList<MediaQuery> ParseMediaQueries(TokenStream tokenizer)
    {
        ParseStatus.SetParseStatus(tokenizer, ParseStatus.Use.MediaRules);

        var returnObj = new List<MediaQuery>();

        // MoveNext runs before each query, stepping onto the first query token and, on later
        // passes, past the comma that ended the previous query.
        while (tokenizer.MoveNext(true))
        {
            try
            {
                var chunk = this.ParseQuery(tokenizer);
                returnObj.Add((MediaQuery)chunk);

                // A '{' ends the list; it is only peeked here and left for the caller.
                if (tokenizer.Peek().Type == TokenType.LeftCurlyBracket)
                    break;
            }
            catch (CssParseException)
            {
                // After a bad query, skip to the next comma or '{'. Landing on a comma resumes
                // with the next query; reaching '{' or finding neither returns the queries parsed
                // so far, so one bad query does not discard the others.
                if (tokenizer.SkipUntil(new[] { TokenType.Comma, TokenType.LeftCurlyBracket })
                    && tokenizer.Peek().Type != TokenType.LeftCurlyBracket)
                    continue;

                return returnObj;
            }
        }

        return returnObj;
    }

    private CompositeCheckBase ParseQuery(TokenStream tokenizer)
    {
        var ret = this.ParseNext(tokenizer);

        if (!tokenizer.MoveNext(true))
            return ret;

        if (tokenizer.Peek().Type == TokenType.Comma)
            return ret;

        if (tokenizer.Peek().Type == TokenType.LeftCurlyBracket)
            return ret;

        if (tokenizer.Peek().Type != TokenType.And)
            throw new CssParseException(tokenizer.Peek());

        // Step past 'and'; what follows must be a parenthesised expression, so 'screen and print'
        // throws from ParseExpression.
        tokenizer.MoveNext(true);
        ret = ret.And(this.ParseExpression(tokenizer));
        return ret;
    }

    private CompositeCheckBase ParseNext(TokenStream tokenizer)
    {
        CompositeCheckBase ret;

        var token = tokenizer.Peek().Type;

        if (token == TokenType.LeftRoundBracket)
            return this.ParseExpression(tokenizer);

        switch (token)
        {
            case TokenType.KeywordAll:
            case TokenType.KeywordBraille:
            case TokenType.KeywordEmbossed:
            case TokenType.KeywordHandheld:
            case TokenType.KeywordPrint:
            case TokenType.KeywordProjection:
            case TokenType.KeywordScreen:
            case TokenType.KeywordSpeech:
            case TokenType.KeywordTty:
            case TokenType.KeywordTv:
                // The keyword token itself is converted to a MediaType and stays the current
                // token; ParseQuery advances past it.
                var mt = EnumParser.EnumParse<MediaType>().Parse(tokenizer.Peek());
                return new MediaTypeMatcher(mt);
            // 'not' negates whatever follows, recursively, so 'not not screen' is negated twice.
            case TokenType.Not:
                tokenizer.MoveNext(true);
                ret = ParseNext(tokenizer);
                ret = ret.Not();
                return ret;
            // 'only' is consumed and adds no wrapper: 'only screen' yields the same matcher as
            // 'screen'.
            case TokenType.Only:
                tokenizer.MoveNext(true);
                ret = ParseNext(tokenizer);
                return ret;
            default:
                throw new CssParseException(tokenizer.Peek());
        }
    }

    private CompositeCheckBase ParseExpression(TokenStream tokenizer)
    {
        TokenReader key;
        TokenReader value = null;
        CompositeCheckBase ret;

        if (tokenizer.Peek().Type != TokenType.LeftRoundBracket)
            throw new CssParseException(tokenizer.Peek());

        // Key and value are each exactly one token, so a value spanning several tokens fails the
        // closing-bracket check.
        tokenizer.MoveNext(true);
        key = tokenizer.Peek();
        tokenizer.MoveNext(true);

        if (tokenizer.Peek().Type == TokenType.Colon)
        {
            tokenizer.MoveNext(true);
            value = tokenizer.Peek();
            tokenizer.MoveNext(true);
        }

        if (tokenizer.Peek().Type != TokenType.RigthRoundBracket)
            throw new CssParseException(tokenizer.Peek());

        // A bare '(key)' uses the one-token Create overload, and '(key: value)' uses the two-token
        // one.
        if (value == null)
            ret = AspectRatioBase.Create(key);
        else
            ret = AspectRatioBase.Create(key, value);

        if (!tokenizer.MoveNext(true))
            return ret;

        if (tokenizer.Peek().Type == TokenType.Comma)
            return ret;

        if (tokenizer.Peek().Type == TokenType.LeftCurlyBracket)
            return ret;

        if (tokenizer.Peek().Type != TokenType.And)
            throw new CssParseException(tokenizer.Peek());

        // Recursion nests the chain to the right: '(a) and (b) and (c)' becomes a.And(b.And(c)).
        tokenizer.MoveNext(true);
        ret = ret.And(this.ParseExpression(tokenizer));
        return ret;
    }
}
