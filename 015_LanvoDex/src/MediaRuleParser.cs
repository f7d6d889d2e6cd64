/*
 * Parses a comma-separated list of media queries from a TokenReader2. Each query is a media type
 * keyword or a bracketed feature expression, either of them possibly behind not or only, and may
 * be followed by and plus further expressions. Joined parts go through Combine and negated ones
 * through Wrap. A query that throws CssParseException is dropped, and parsing then either resumes
 * or ends with the queries gathered so far.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MediaRuleParser
{
    public IList<IMediaFeature> ParseMediaRules(TokenReader2 tokenizer)
    {
        ParserFeatures.ᜀ(tokenizer, ParserFeatures.Use.MediaRules);

        List<IMediaFeature> queries = new List<IMediaFeature>();

        // Runs while ᜁ(true) returns true, and stops early once a parsed query is followed by a
        // LeftCurlyBracket token type.
        while (tokenizer.ᜁ(true))
        {
            try
            {
                MediaQuery query = ParseQuery(tokenizer);
                queries.Add(query);

                if (tokenizer.ᜃ().ᜅ() == TokenType.LeftCurlyBracket)
                    break;
            }
            catch (CssParseException)
            {
                // The failed query is never added. Parsing continues only if ᜀ(Comma,
                // LeftCurlyBracket) returns true and the checked token type is not
                // LeftCurlyBracket; otherwise the earlier queries are returned unchanged.
                if (tokenizer.ᜀ(TokenType.Comma, TokenType.LeftCurlyBracket) && tokenizer.ᜃ().ᜅ() != TokenType.LeftCurlyBracket)
                    continue;

                return queries;
            }
        }

        return queries;
    }

    /// <summary>
    /// Gets the queries
    /// </summary>
    private MediaQuery ParseQuery(TokenReader2 tokenizer)
    {
        MediaQuery query = null;

        query = ParseSingleQuery(tokenizer);

        if (!tokenizer.ᜁ(true))
        {
            return query;
        }

        // A comma or left curly bracket ends the query untouched, and joins further expressions to
        // it, and any other token type is a parse error.
        if (tokenizer.ᜃ().ᜅ() == TokenType.Comma)
        {
            return query;
        }
        else if (tokenizer.ᜃ().ᜅ() == TokenType.LeftCurlyBracket)
        {
            return query;
        }
        else if (tokenizer.ᜃ().ᜅ() == TokenType.And)
        {
            tokenizer.ᜁ(true);

            query = query.Combine(ParseExpression(tokenizer));

        }
        else
        {
            throw new CssParseException(tokenizer.ᜃ());
        }

        return query;
    }

    /// <summary>
    /// Gets the single media query
    /// </summary>
    private MediaQuery ParseSingleQuery(TokenReader2 tokenizer)
    {
        MediaType type;
        TokenType tokenType = tokenizer.ᜃ().ᜅ();

        if (tokenType == TokenType.KeywordAll ||
            tokenType == TokenType.KeywordBraille  ||
            tokenType == TokenType.KeywordEmbossed  ||
            tokenType == TokenType.KeywordHandheld  ||
            tokenType == TokenType.KeywordPrint  ||
            tokenType == TokenType.KeywordProjection  ||
            tokenType == TokenType.KeywordScreen  ||
            tokenType == TokenType.KeywordSpeech  ||
            tokenType == TokenType.KeywordTty  ||
            tokenType == TokenType.KeywordTv )
        {
            type = CssEnumRegistry.GetConverter<MediaType>().ᜁ(tokenizer.ᜃ());

            return new MediaTypeSelector(type);
        }
        else if (tokenType == TokenType.LeftRoundBracket)
        {
            return ParseExpression(tokenizer);
        }
        else if (tokenType == TokenType.Not)
        {
            // not parses the following single query and negates it with Wrap, and each nested not
            // adds one more Wrap through the recursion.
            tokenizer.ᜁ(true);

            var query = ParseSingleQuery(tokenizer);

            return query.Wrap();
        }
        else if (tokenType == TokenType.Only)
        {
            // only adds nothing, so "only screen" yields the same MediaTypeSelector as "screen".
            tokenizer.ᜁ(true);

            return ParseSingleQuery(tokenizer);
        }
        else
        {
            throw new CssParseException(tokenizer.ᜃ());
        }
    }

    /// <summary>
    /// Gets the type and expression(s) of the query
    /// </summary>
    private MediaQuery ParseExpression(TokenReader2 tokenizer)
    {
        // parse media feature int media query expression
        TokenReader mediaFeature = null;
        TokenReader featureValue = null;
        MediaQuery expression = null;

        // Accepts only (feature) or (feature: value). The opening and closing brackets are both
        // required, and the value is read only after a colon.
        if (tokenizer.ᜃ().ᜅ() != TokenType.LeftRoundBracket)
            throw new CssParseException(tokenizer.ᜃ());

        tokenizer.ᜁ(true);
        mediaFeature = tokenizer.ᜃ();
        tokenizer.ᜁ(true);

        // read :
        if (tokenizer.ᜃ().ᜅ() == TokenType.Colon)
        {
            tokenizer.ᜁ(true);
            featureValue = tokenizer.ᜃ();
            tokenizer.ᜁ(true);
        }

        if (tokenizer.ᜃ().ᜅ() != TokenType.RigthRoundBracket)
            throw new CssParseException(tokenizer.ᜃ());

        // Without a colon the factory receives the feature token alone; otherwise it receives the
        // feature and the value.
        if (featureValue == null)
        {
            expression = CssValueFactory.Create(mediaFeature);
        }
        else
        {
            expression = CssValueFactory.Create(mediaFeature, featureValue);
        }

        if (!tokenizer.ᜁ(true))
            return expression;

        TokenType tokenType = tokenizer.ᜃ().ᜅ();

        if (tokenType == TokenType.Comma || tokenType == TokenType.LeftCurlyBracket)
        {
            return expression;
        }

        if (tokenType == TokenType.And)
        {
            tokenizer.ᜁ(true);

            // Chains recurse to the right, so (a) and (b) and (c) becomes a.Combine(b.Combine(c)).
            expression = expression.Combine(ParseExpression(tokenizer));
            return expression;
        }

        throw new CssParseException(tokenizer.ᜃ());
    }
}
