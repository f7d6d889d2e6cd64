/*
 * Parses the declarations of one CSS block into a list of CssProperty objects and stops at the
 * closing brace or the end of the stream. For each declaration it strips the vendor prefix from
 * the name, looks up a CssPropertyDefinition and switches the tokenizer to that definition's
 * grammar. ParseTokenList then collects the value tokens, and the definition turns them into a
 * property. Failures go to the document footer as TokenHandle entries, and the parser skips ahead
 * to the next ';' or '}'. The tokenizer's grammar is shared state, so it is reset to property
 * names after every declaration.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
 using LanvoDex.General.Paper.Css.Model;

internal class ComplexSelectorParser
{
    /// <summary>
    /// Passed to ComputeValue for every property, and its footer collects the tokens of rejected
    /// declarations.
    /// </summary>
    ReportDocument document;
    /// <summary>
    /// When true, the Src token pattern is added every time the property-name grammar is set.
    /// </summary>
    bool matchSource;

    public ComplexSelectorParser(ReportDocument document) : this(document, false)
    { }

    public ComplexSelectorParser(ReportDocument document, bool matchSource)
    {
        this.document = document;
        this.matchSource = matchSource;
    }

    /// <summary>
    /// Parse the CSS source.
    /// </summary>
    /// <param name="stream">Tokenizer wiht the input source.</param>
    /// <returns>List of css properties.</returns>
    public IList<CssProperty> ParseDeclarations(CssTokenizer stream)
    {
        List<CssProperty> rules = null;
        // The first token of a declaration must be read with the property-name grammar.
        CssGrammar.ParseByUse(stream, CssGrammar.Use.Properties);
        if (matchSource)
        {
            stream.AddMatcher(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Src));
        }
        rules = new List<CssProperty>();

        // A '}' token ends the block, and the end of the stream returns what has been collected so
        // far.
        while (stream.MoveNextToken(true))
        {
            if (TokenType.RigthCurlyBracket == stream.Current.Kind)
            {
                break;
            }

            // CDC, CDO, comments and semicolons are ignored
            if ((TokenType.Comment == stream.Current.Kind) ||
                (TokenType.BadComment == stream.Current.Kind) ||
                (TokenType.Cdo == stream.Current.Kind) ||
                (TokenType.Cdc == stream.Current.Kind) ||
                (TokenType.Semicolon == stream.Current.Kind))
            {
                continue;
            }

            try
            {
                string selectors = stream.Current.Value;
                Vendor v;
                // The vendor prefix goes into v and is not used again; only the unprefixed name is
                // looked up.
                PrefixSplitter.Split(selectors, out v, out selectors);

                CssPropertyDefinition definition = CssPropertyDefinition.LookupByName(selectors);
                // An unknown name goes through the same recovery path as a syntax error.
                if (definition == null)
                {
                    throw new UnexpectedTokenException(stream.Current);
                }

                // Switches the tokenizer to the value grammar. Arguments are evaluated left to
                // right, so stream.Current is still the name token when it is captured, before
                // ParseTokenList advances the stream.
                CssGrammar.ParseCached(stream, definition);
                rules.Add(definition.ComputeValue(stream.Current, ParseTokenList(stream), document));

                // ParseTokenList leaves the terminating ';' or '}' as the current token, and '}'
                // closes the block.
                if (TokenType.RigthCurlyBracket == stream.Current.Kind)
                {
                    return rules;
                }
            }
            catch (UnexpectedTokenException e)
            {
                // If the current token starts with a quote, the following token is reported
                // instead.
                if (stream.Current.Value[0] == '\'' || stream.Current.Value[0] == '"')
                {
                    stream.MoveNextToken(true);
                    document.GetFooter().Add(new TokenHandle(stream.Current));
                }
                else
                {
                    document.GetFooter().Add(new TokenHandle(e.Token()));
                }

                // A '{' starts a nested block, which is parsed with a new ReportDocument, so its
                // properties and errors are discarded; the outer loop then continues.
                if (stream.Current.Value[0] == '{')
                    // Dirty fixup
                    new ComplexSelectorParser(new ReportDocument()).ParseDeclarations(stream);
                else if (stream.Current.Kind != TokenType.Semicolon)
                {
                    // error recover, consume all up to ; or }
                    CssGrammar.ReadTokens(stream, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    stream.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    // A '}' reached while skipping closes the block.
                    if (TokenType.RigthCurlyBracket == stream.Current.Kind)
                    {
                        return rules;
                    }
                }
            }
            finally
            {
                // Runs after success, recovery and early returns, so the next name token is read
                // with the property-name grammar. The Comment/Cdo/Cdc/semicolon continue happens
                // before the try block and does not reach this.
                CssGrammar.ParseByUse(stream, CssGrammar.Use.Properties);
                if (matchSource)
                {
                    stream.AddMatcher(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Src));
                }
            }
        }

        return rules;
    }

    /// <summary>
    /// Parse the property value.
    /// </summary>
    /// <param name="stream">Tokenizer wiht the input source.</param>
    /// <returns>List of property values.</returns>
    internal static IList<Token> ParseTokenList(CssTokenizer stream)
    {
        IList<Token> values;

        // Adds the BadString pattern when only String is recognized, so an unterminated string
        // still becomes a token that is repaired below.
        if (stream.ContainsType(TokenType.String) && !stream.ContainsType(TokenType.BadString))
        {
            stream.AddMatcher(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.BadString));
        }

        values = new List<Token>();

        // The first token must be ':'. A missing or different token raises
        // UnexpectedTokenException in the caller's recovery.
        if (!stream.MoveNextToken(true))
        {
            throw new UnexpectedTokenException(stream.Current);
        }
        if (stream.Current.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Colon)
        {
            throw new UnexpectedTokenException(stream.Current);
        }

        // Collects tokens up to ';' or '}', which is not added to the list. An Invalid token
        // aborts the declaration.
        while (stream.MoveNextToken(true))
        {
            if (stream.Current.Kind == TokenType.Invalid)
            {
                throw new UnexpectedTokenException(stream.Current);
            }
            if (stream.Current.Kind == TokenType.Semicolon || stream.Current.Kind == TokenType.RigthCurlyBracket)
            {
                return values;
            }
            values.Add(stream.Current);
        }

        // This point is reached only when the stream ends without a terminator. A trailing
        // BadString is closed by appending its first character, so "abc becomes "abc" with kind
        // String.
        if (values.Count > 0)
        {
            Token value = values[values.Count - 1];
            if (TokenType.BadString == value.Kind)
            {
                // hacks
                value = new Token(value.Value + value.Value[0], TokenType.String, value.Origin);
                values[values.Count - 1] = value;
            }
        }

        return values;
    }
}
