/*
 * Turns a token stream into a list of CSS selector trees, one per comma-separated selector, and
 * stops at the opening curly bracket of the rule block. ParseSelectorList calls ParseSelector,
 * which joins compound selectors with descendant, child, sibling or indirect sibling combinators.
 * ParseCompoundSelector chains simple selectors into CombinedCondition nodes, and
 * ParseSimpleSelector builds each one from a single token, passing functions and attribute
 * selectors to ReadFunctionArguments and ReadAttributeSelector. All methods share one TokenStream
 * position, so each caller reads on from the token where the callee stopped. Malformed input
 * raises CssParseException carrying the offending token.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DeclarationParser2
{
    /// <summary>
    /// Parses selectors separated by commas until the type from stream.ᜃ().ᜅ() is LeftCurlyBracket
    /// or the stream runs out, so a,b followed by the block gives two entries. A selector that
    /// comes back null, as when the list starts with a comma, throws at the current token.
    /// </summary>
    public IList<SelectorBase> ParseSelectorList(TokenStream stream)
    {
        List<SelectorBase> selectors = new List<SelectorBase>();
        while (true)
        {
            SelectorBase item = this.ParseSelector(stream);

            if (item == null)
                throw new CssParseException(stream.ᜃ());

            selectors.Add(item);

            if (TokenType.LeftCurlyBracket == stream.ᜃ().ᜅ())
                break;

            // Steps past the comma so the next selector begins on its first token.
            if (!stream.MoveNext())
                break;
        }

        return selectors;
    }

    /// <summary>
    /// Builds a left-nested chain of CombinatorSelector nodes, so div &gt; p + a becomes ((div
    /// Child p) Sibling a). When no combinator token follows whitespace, the Combinator.Descendant
    /// set at the top of the loop is kept.
    /// </summary>
    private SelectorBase ParseSelector(TokenStream stream)
    {
        SelectorBase selector = this.ParseCompoundSelector(stream);

        Combinator combinator;
        TokenType tokenType;
        while (TokenType.LeftCurlyBracket != stream.ᜃ().ᜅ() && TokenType.Comma != stream.ᜃ().ᜅ())
        {
            combinator = Combinator.Descendant;

            if (TokenType.S == stream.ᜃ().ᜅ())
            {
                stream.ᜁ(true);
            }

            tokenType = stream.ᜃ().ᜅ();
            switch (tokenType)
            {
                // Whitespace just before the block or a comma, as in div {, ends the selector
                // without adding a combinator.
                case TokenType.LeftCurlyBracket:
                case TokenType.Comma:
                    {
                        return selector;
                    }
                case TokenType.GreaterThanSign:
                    {
                        combinator = Combinator.Child;
                        stream.ᜁ(true);
                        break;
                    }
                case TokenType.Tilde:
                    {
                        combinator = Combinator.IndirectSibling;
                        stream.ᜁ(true);
                        break;
                    }
                case TokenType.Plus:
                    {
                        combinator = Combinator.Sibling;
                        stream.ᜁ(true);
                        break;
                    }
            }

            // The left side is everything parsed so far, which makes combinators associate to the
            // left.
            selector = new CombinatorSelector(selector, this.ParseCompoundSelector(stream), combinator);

            if (TokenType.LeftCurlyBracket == stream.ᜃ().ᜅ() || TokenType.Comma == stream.ᜃ().ᜅ())
            {
                return selector;
            }

            // A false result from stream.ᜁ(true) ends the selector with what has been built.
            if (!stream.ᜁ(true))
            {
                return selector;
            }
        }

        return selector;
    }

    /// <summary>
    /// Returns null when the first token already ends the compound, which ParseSelectorList treats
    /// as an error. Terminator tokens are not consumed, so ParseSelector can still read the
    /// whitespace or combinator that follows.
    /// </summary>
    private SelectorBase ParseCompoundSelector(TokenStream stream)
    {
        SelectorBase selector = null;
        while (true)
        {
            TokenReader token = stream.ᜃ();
            switch (token.ᜅ())
            {
                case TokenType.S:
                case TokenType.Comma:
                case TokenType.LeftCurlyBracket:
                case TokenType.GreaterThanSign:
                case TokenType.Tilde:
                case TokenType.Plus:
                    {
                        return selector;
                    }
                case TokenType.Function:
                case TokenType.Class:
                case TokenType.Type:
                case TokenType.Universal:
                case TokenType.Id:
                case TokenType.Pseudo:
                case TokenType.Attribute:
                    {
                        // Each later simple selector wraps the earlier ones, so a.b#c becomes
                        // CombinedCondition(CombinedCondition(a, .b), #c).
                        if (selector != null)
                        {
                            selector = new CombinedCondition(selector, this.ParseSimpleSelector(stream));
                        }
                        else
                        {
                            selector = this.ParseSimpleSelector(stream);
                        }
                        break;
                    }
                // Any other token cannot start or continue a compound selector.
                default:
                    {
                        throw new CssParseException(token);
                    }
            }

            // Running out of tokens returns the selector built so far instead of failing.
            if (!stream.MoveNext())
            {
                return selector;
            }
        }
    }

    /// <summary>
    /// Collects the tokens up to RigthRoundBracket and drops commas, so two arguments separated by
    /// a comma arrive as two list entries. The closing bracket is not added, and if the stream ends
    /// first, whatever was collected is returned.
    /// </summary>
    private static IList<TokenReader> ReadFunctionArguments(TokenStream stream)
    {
        TokenReader current = stream.ᜃ();
        List<TokenReader> arguments = new List<TokenReader>();
        // The setting read through stream.ᜁ() is replaced by ᜀ(false) for the argument read and
        // restored in the finally block, so it comes back even when an empty argument list throws.
        bool flag = stream.ᜁ();
        stream.ᜀ(false);
        try
        {
            while (stream.MoveNext())
            {
                TokenReader token = stream.ᜃ();
                if (token.ᜅ() == TokenType.RigthRoundBracket)
                {
                    break;
                }
                if (token.ᜅ() != TokenType.Comma)
                {
                    arguments.Add(token);
                }
            }

            // A function with no arguments is reported at the function token, not at the closing
            // bracket.
            if (arguments.Count == 0)
            {
                throw new CssParseException(current);
            }
            return arguments;
        }
        finally
        {
            stream.ᜀ(flag);
        }
    }

    private SelectorBase ParseSimpleSelector(TokenStream stream)
    {
        TokenReader token = stream.ᜃ();
        TokenType tokenType = token.ᜅ();
        switch (tokenType)
        {
            case TokenType.Function:
                {
                    // Function names other than the one compared here, ignoring case, are read as
                    // functions with arguments. The matching name instead wraps one nested simple
                    // selector.
                    if (!token.ᜄ().Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7), StringComparison.OrdinalIgnoreCase))
                    {
                        // The NthChildExp pattern is applied with stream.ᜀ before the arguments
                        // are read and handed back with stream.ᜁ afterwards. sprọ.ᜀ then builds
                        // the selector from the function token and its arguments.
                        TokenPattern pattern = TokenPattern.ForType(TokenType.NthChildExp);
                        stream.ᜀ(pattern);
                        IList<TokenReader> arguments = DeclarationParser2.ReadFunctionArguments(stream);
                        stream.ᜁ(pattern);
                        return sprọ.ᜀ(token, arguments);
                    }

                    // The nested form takes exactly one simple selector and then expects
                    // RigthRoundBracket after stream.ᜁ(true). Anything else in that place throws
                    // at that token.
                    stream.ᜁ(true);
                    SelectorBase wrapper = new WrapperNode(this.ParseSimpleSelector(stream));
                    stream.ᜁ(true);
                    if (stream.ᜃ().ᜅ() != TokenType.RigthRoundBracket)
                    {
                        throw new CssParseException(stream.ᜃ());
                    }
                    return wrapper;
                }
            case TokenType.Class:
                {
                    return SelectorBase.ᜃ(token);
                }
            case TokenType.Type:
                {
                    return SelectorBase.ᜂ(token);
                }
            case TokenType.Universal:
                {
                    return SelectorBase.ᜄ(token);
                }
            case TokenType.Id:
                {
                    return SelectorBase.ᜁ(token);
                }
            case TokenType.Pseudo:
                {
                    return SelectorBase.ᜀ(token);
                }
            case TokenType.Attribute:
                {
                    ColumnRef attribute = new ColumnRef(token);
                    // The sprἎ.ReadRules calls bracket the attribute read, going from
                    // AttributeSelector before it to Rules after it.
                    sprἎ.ReadRules(stream, sprἎ.Use.AttributeSelector);
                    // Passed by ref so changes made through attribute.ᜀ reach the returned value
                    // even if ColumnRef is a value type.
                    ReadAttributeSelector(stream, ref attribute);
                    sprἎ.ReadRules(stream, sprἎ.Use.Rules);
                    return attribute;
                }
            default:
                {
                    throw new CssParseException(token);
                }
        }
    }

    /// <summary>
    /// Reads the tokens after the attribute token up to RigthSquareBracket. It starts from
    /// EqualName, which a bare name keeps, and each operator token seen overwrites the matching
    /// type.
    /// </summary>
    private static void ReadAttributeSelector(TokenStream stream, ref ColumnRef attribute)
    {
        attribute.ᜀ(MatchingType.EqualName);

        while (stream.MoveNext())
        {
            TokenReader token = stream.ᜃ();
            TokenType tokenType = token.ᜅ();
            if (tokenType == TokenType.RigthSquareBracket)
            {
                break;
            }

            switch (tokenType)
            {
                case TokenType.Ident:
                    {
                        attribute.ᜀ(token.ᜆ());
                        break;
                    }
                case TokenType.String:
                    {
                        // Trim removes every leading and trailing quote of either kind, so 'x' and
                        // "x' both become x.
                        attribute.ᜀ(token.ᜄ().Trim(new char[] { '\'', '"' }));
                        break;
                    }
                case TokenType.Equal:
                    {
                        attribute.ᜀ(MatchingType.EqualValue);
                        break;
                    }
                case TokenType.InList:
                    {
                        attribute.ᜀ(MatchingType.InList);
                        break;
                    }
                case TokenType.Hyphenated:
                    {
                        attribute.ᜀ(MatchingType.Hyphenated);
                        break;
                    }
                case TokenType.BeginsWith:
                    {
                        attribute.ᜀ(MatchingType.BeginsWith);
                        break;
                    }
                case TokenType.EndsWith:
                    {
                        attribute.ᜀ(MatchingType.EndsWith);
                        break;
                    }
                case TokenType.Contains:
                    {
                        attribute.ᜀ(MatchingType.Contains);
                        break;
                    }
                // Tokens other than names, strings and the listed operators end the parse with an
                // error.
                default:
                    {
                        throw new CssParseException(token);
                    }
            }
        }

        // An operator with no value set for attribute.ᜂ() is rejected at the token that stream.ᜃ()
        // gives after the loop.
        if (attribute.ᜁ() != MatchingType.EqualName && attribute.ᜂ() == null)
        {
            throw new CssParseException(stream.ᜃ());
        }
    }
}
