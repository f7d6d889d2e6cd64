/*
 * Turns a token stream into CSS declarations, reading until a closing brace or the end of input.
 * ParseDeclarations configures the stream for property names, resolves each name to a CssProperty,
 * reconfigures the stream for that property and passes the name token and the tokens from
 * ParseValues to the property's Parse. On a syntax error it records a ParseError in the context,
 * skips to the next ';' or '}', and restores the property-name matchers before the next
 * declaration.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class DeclarationParser
{
    /// <summary>
    /// When true, the Src token matcher is added each time the stream is set up for property names,
    /// both at the start and after each declaration.
    /// </summary>
    private bool acceptSrc;
    public DeclarationParser(ParseContext2 context)
        : this(context, false)
    { }

    public DeclarationParser(ParseContext2 context, bool acceptSrc)
    {
        this.context = context;
        this.acceptSrc = acceptSrc;
    }

    private ParseContext2 context;
    //
    // ОПИСАНИЕ:
    // <summary> Parses a several rules. </summary>
    public IList<Declaration2> ParseDeclarations(TokenStream stream)
    {
        ParserHelper.Configure(stream, ParserHelper.Use.Properties);
        if (acceptSrc)
        {
            stream.AddMatcher(CssToken.ForType(TokenType.Src));
        }
        List<Declaration2> rules = new List<Declaration2>();

        // Whitespace and comments are skipped; when tokens run out, the declarations parsed so far
        // are returned.
        while (stream.Advance(true))
        {
            TokenType type = stream.CurrentToken().GetTokenType();
            if (type == TokenType.RigthCurlyBracket)
            {
                break;
            }
            if (type == TokenType.Comment || type == TokenType.BadComment || type == TokenType.Cdo
                || type == TokenType.Cdc || type == TokenType.Semicolon)
            {
                continue;
            }

            try
            {
                try
                {
                    string name = stream.CurrentToken().GetText();
                    Vendor vendor;
                    // The vendor prefix is stripped so the bare name is looked up; the vendor is
                    // not used further.
                    VendorSplitter.Split(name, out vendor, out name);
                    CssProperty ctor = CssProperty.FromName(name);
                    if (ctor == null)
                    {
                        throw new CssSyntaxException(stream.CurrentToken());
                    }

                    ParserHelper.Configure(stream, ctor);
                    // Arguments are evaluated left to right, so the name token is taken before
                    // ParseValues moves the stream past the colon and the value.
                    rules.Add(ctor.Parse(stream.CurrentToken(), DeclarationParser.ParseValues(stream), context));

                    // ParseValues leaves the ';' or '}' that ended the value as the current token;
                    // a '}' also closes the block.
                    if (TokenType.RigthCurlyBracket == stream.CurrentToken().GetTokenType())
                    {
                        return rules;
                    }
                }
                catch (CssSyntaxException e)
                {
                    // When the failing token is a quoted string, the error is reported at the
                    // token after it.
                    char first = stream.CurrentToken().GetText()[0];
                    if (first == '\'' || first == '"')
                    {
                        stream.Advance(true);
                        context.Errors().AddError(new ParseError(stream.CurrentToken()));
                    }
                    else
                    {
                        context.Errors().AddError(new ParseError(e.GetToken()));
                    }

                    // A '{' opens a nested block, which a separate parser with a fresh context
                    // consumes, so its errors are not added here.
                    if (stream.CurrentToken().GetText()[0] == '{')
                    {
                        new DeclarationParser(new ParseContext2()).ParseDeclarations(stream);
                    }
                    else if (stream.CurrentToken().GetTokenType() != TokenType.Semicolon)
                    {
                        // Otherwise, tokens are discarded up to the next ';' or '}'.
                        ParserHelper.ConfigureUntil(stream, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                        stream.SkipUntil(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                        if (TokenType.RigthCurlyBracket == stream.CurrentToken().GetTokenType())
                        {
                            return rules;
                        }
                    }
                }
            }
            finally
            {
                // This runs on every exit path, because property parsing and error recovery
                // replace the stream's matchers.
                ParserHelper.Configure(stream, ParserHelper.Use.Properties);
                if (acceptSrc)
                {
                    stream.AddMatcher(CssToken.ForType(TokenType.Src));
                }
            }
        }

        return rules;
    }

    /// <summary>
    /// The next non-whitespace token must be a colon, or a CssSyntaxException is thrown. Every
    /// later token except whitespace and comments is collected until ';' or '}'. An Invalid token
    /// also throws.
    /// </summary>
    internal static IList<CssToken2> ParseValues(TokenStream lexer)
    {
        // Where strings are matched, unterminated strings are matched too, so a value cut off at
        // the end of input still forms a token.
        if (lexer.ContainsToken(TokenType.String) && !lexer.ContainsToken(TokenType.BadString))
        {
            lexer.AddMatcher(CssToken.ForType(TokenType.BadString));
        }

        IList<CssToken2> exprs = new List<CssToken2>();

        if (!lexer.Advance(true) || lexer.CurrentToken().GetTokenType() != TokenType.Colon)
        {
            throw new CssSyntaxException(lexer.CurrentToken());
        }

        while (lexer.Advance(true))
        {
            TokenType type = lexer.CurrentToken().GetTokenType();
            if (type == TokenType.Invalid)
            {
                throw new CssSyntaxException(lexer.CurrentToken());
            }
            if (type == TokenType.Semicolon || type == TokenType.RigthCurlyBracket)
            {
                return exprs;
            }
            exprs.Add(lexer.CurrentToken());
        }

        // This is reached only when input ends before ';' or '}'. A trailing unterminated string
        // is closed with its own first character, so 'abc becomes the String token 'abc'.
        if (exprs.Count > 0)
        {
            CssToken2 last = exprs[exprs.Count - 1];
            if (last.GetTokenType() == TokenType.BadString)
            {
                exprs[exprs.Count - 1] = new CssToken2(last.GetText() + last.GetText()[0], TokenType.String, last.GetLocation());
            }
        }
        return exprs;
    }
}
