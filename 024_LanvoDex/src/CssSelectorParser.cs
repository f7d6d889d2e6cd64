/*
 * Turns a stream of CSS tokens into selector objects, reading from the TokenReader it is handed.
 * ParseSelectorList splits the input at commas and stops at an opening curly bracket,
 * ParseSelector joins compound selectors with combinators, ParseCompoundSelector joins touching
 * simple selectors, and ParseSimpleSelector builds one class, type, universal, id, pseudo,
 * attribute or function selector, calling the argument and attribute helpers as needed. Each level
 * relies on the one below stopping, without consuming, at whitespace, commas, combinators and the
 * curly bracket. Unexpected tokens raise CssParseException carrying the offending token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssSelectorParser
{
    /// <summary>
    /// Parses comma-separated selectors until the current token is an opening curly bracket or the
    /// reader has no more tokens, leaving the bracket current for the caller; for "a, b {" the
    /// result holds two selectors. After a selector ends at a comma, MoveNext steps past that comma
    /// before the next selector is read.
    /// </summary>
    public IList<CssSelector> ParseSelectorList(TokenReader reader)
    {
        List<CssSelector> selectors = new List<CssSelector>();
        while (true)
        {
            CssSelector selector = ParseSelector(reader);
            if (selector == null)
            {
                // ParseSelector yields null when its first compound selector is empty and is
                // followed directly by a comma or curly bracket, for example when the list begins
                // with a comma, so this is reported at the current token.
                throw new CssParseException(reader.CurrentToken());
            }
            selectors.Add(selector);
            if (TokenType.LeftCurlyBracket == reader.CurrentToken().Type())
            {
                return selectors;
            }
            if (!reader.MoveNext())
            {
                return selectors;
            }
        }
    }

    /// <summary>
    /// Builds a left-nested chain of CombinatorSelector objects, so "a &gt; b c" becomes (a child
    /// b) descendant c. It returns once a comma or curly bracket is current, or when the reader
    /// cannot advance.
    /// </summary>
    private CssSelector ParseSelector(TokenReader reader)
    {
        CssSelector selector = ParseCompoundSelector(reader);
        while (true)
        {
            if (TokenType.LeftCurlyBracket == reader.CurrentToken().Type())
            {
                return selector;
            }
            if (TokenType.Comma == reader.CurrentToken().Type())
            {
                return selector;
            }

            // Whitespace alone between two compound selectors means descendant; an explicit plus,
            // greater-than or tilde, with optional whitespace before it, replaces this default.
            Combinator combinator = Combinator.Descendant;
            if (TokenType.S == reader.CurrentToken().Type())
            {
                reader.Advance(true);
            }

            TokenType tokenType = reader.CurrentToken().Type();
            switch (tokenType)
            {
                case TokenType.LeftCurlyBracket:
                case TokenType.Comma:
                    return selector;
                case TokenType.Plus:
                    combinator = Combinator.Sibling;
                    reader.Advance(true);
                    break;
                case TokenType.GreaterThanSign:
                    combinator = Combinator.Child;
                    reader.Advance(true);
                    break;
                case TokenType.Tilde:
                    combinator = Combinator.IndirectSibling;
                    reader.Advance(true);
                    break;
            }

            // The combinator and the next compound selector are folded onto everything parsed so
            // far, which is what makes the chain left-nested.
            selector = new CombinatorSelector(selector, ParseCompoundSelector(reader), combinator);

            if (TokenType.LeftCurlyBracket == reader.CurrentToken().Type())
            {
                return selector;
            }
            if (TokenType.Comma == reader.CurrentToken().Type())
            {
                return selector;
            }
            if (!reader.Advance(true))
            {
                return selector;
            }
        }
    }

    /// <summary>
    /// Reads simple selectors that touch one another, such as "a.b#c", nesting them as
    /// CompoundSelector(CompoundSelector(a, .b), #c). It returns with the stopping token still
    /// current at whitespace, comma, curly bracket or a combinator, and returns null if such a
    /// token comes first. Any token type outside the listed simple-selector kinds throws.
    /// </summary>
    private CssSelector ParseCompoundSelector(TokenReader reader)
    {
        CssSelector selector = null;
        do
        {
            CssToken token = reader.CurrentToken();
            switch (token.Type())
            {
                case TokenType.S:
                case TokenType.Comma:
                case TokenType.LeftCurlyBracket:
                case TokenType.Plus:
                case TokenType.GreaterThanSign:
                case TokenType.Tilde:
                    return selector;
                case TokenType.Function:
                case TokenType.Class:
                case TokenType.Type:
                case TokenType.Universal:
                case TokenType.Id:
                case TokenType.Pseudo:
                case TokenType.Attribute:
                    if (selector != null)
                    {
                        selector = new CompoundSelector(selector, ParseSimpleSelector(reader));
                    }
                    else
                    {
                        selector = ParseSimpleSelector(reader);
                    }
                    break;
                default:
                    throw new CssParseException(token);
            }
        }
        while (reader.MoveNext());
        // Reached when the reader runs out of tokens inside a compound selector; what was built so
        // far is returned.
        return selector;
    }

    /// <summary>
    /// Most token kinds map directly to a CssSelector factory call; functions and attributes read
    /// further tokens and leave the reader on their closing bracket.
    /// </summary>
    private CssSelector ParseSimpleSelector(TokenReader reader)
    {
        CssToken token = reader.CurrentToken();
        switch (token.Type())
        {
            case TokenType.Function:
                // A function whose text equals a fixed name, compared ignoring case, is read as a
                // negation: one step past the function token, one simple selector, one more step,
                // and then a closing round bracket must be current or the parse fails.
                if (token.Text().Equals(PdfNamedAction.b("\0", 3), StringComparison.OrdinalIgnoreCase))
                {
                    reader.Advance(true);
                    CssSelector negation = new NegationSelector(ParseSimpleSelector(reader));
                    reader.Advance(true);
                    if (reader.CurrentToken().Type() == TokenType.RigthRoundBracket)
                    {
                        return negation;
                    }
                    throw new CssParseException(reader.CurrentToken());
                }
                // For any other function, a filter for the NthChildExp token type is pushed only
                // while the arguments are read, and the same filter object is popped afterwards,
                // so it applies just to the argument tokens.
                TokenFilter filter = TokenFilter.Create(TokenType.NthChildExp);
                reader.PushFilter(filter);
                IList<CssToken> arguments = ParseFunctionArguments(reader);
                reader.PopFilter(filter);
                return RuleBase.CreateFunction(token, arguments);
            case TokenType.Class:
                return CssSelector.CreateClass(token);
            case TokenType.Type:
                return CssSelector.CreateType(token);
            case TokenType.Universal:
                return CssSelector.CreateUniversal(token);
            case TokenType.Id:
                return CssSelector.CreateId(token);
            case TokenType.Pseudo:
                return CssSelector.CreatePseudo(token);
            case TokenType.Attribute:
                AttributeSelector attribute = new AttributeSelector(token);
                // The parse context use is AttributeSelector while the bracketed tokens are read
                // and is set to Rules once ParseAttribute returns.
                ParseContext2.SetUse(reader, ParseContext2.Use.AttributeSelector);
                ParseAttribute(reader, ref attribute);
                ParseContext2.SetUse(reader, ParseContext2.Use.Rules);
                return attribute;
            default:
                throw new CssParseException(token);
        }
    }

    /// <summary>
    /// Collects the tokens after the current function token up to the closing round bracket,
    /// dropping commas. An empty argument list throws, reported at the function token.
    /// </summary>
    private static IList<CssToken> ParseFunctionArguments(TokenReader reader)
    {
        CssToken function = reader.CurrentToken();
        List<CssToken> arguments = new List<CssToken>();
        bool skipsWhitespace = reader.SkipsWhitespace();
        // Whitespace skipping is switched off so whitespace tokens between arguments reach this
        // loop; the finally block puts the caller's setting back even when the empty-argument
        // exception is thrown.
        reader.SetSkipsWhitespace(false);
        try
        {
            while (reader.MoveNext())
            {
                CssToken token = reader.CurrentToken();
                if (token.Type() == TokenType.RigthRoundBracket)
                {
                    break;
                }
                if (token.Type() != TokenType.Comma)
                {
                    arguments.Add(token);
                }
            }
            if (arguments.Count == 0)
            {
                throw new CssParseException(function);
            }
            return arguments;
        }
        finally
        {
            reader.SetSkipsWhitespace(skipsWhitespace);
        }
    }

    /// <summary>
    /// Reads the tokens of an attribute selector up to the closing square bracket. Identifiers and
    /// strings set the operand and operator tokens set the matching type; when either appears more
    /// than once, the last one wins. For tokens BeginsWith then String 'x', the matching becomes
    /// BeginsWith and the operand x.
    /// </summary>
    private static void ParseAttribute(TokenReader reader, ref AttributeSelector selector)
    {
        // EqualName is the default used when the brackets hold no operator, and it is the only
        // matching type the check after the loop accepts without an operand.
        selector.SetMatching(MatchingType.EqualName);
        while (reader.MoveNext())
        {
            CssToken token = reader.CurrentToken();
            if (token.Type() == TokenType.RigthSquareBracket)
            {
                break;
            }
            switch (token.Type())
            {
                case TokenType.Ident:
                    selector.SetOperand(token.Value());
                    break;
                case TokenType.String:
                    // Trim removes every leading and trailing single or double quote, so 'x' and
                    // "x" both give x.
                    selector.SetOperand(token.Text().Trim(new char[]
                    {
                        '\'',
                        '"'
                    }));
                    break;
                case TokenType.Equal:
                    selector.SetMatching(MatchingType.EqualValue);
                    break;
                case TokenType.InList:
                    selector.SetMatching(MatchingType.InList);
                    break;
                case TokenType.Hyphenated:
                    selector.SetMatching(MatchingType.Hyphenated);
                    break;
                case TokenType.BeginsWith:
                    selector.SetMatching(MatchingType.BeginsWith);
                    break;
                case TokenType.EndsWith:
                    selector.SetMatching(MatchingType.EndsWith);
                    break;
                case TokenType.Contains:
                    selector.SetMatching(MatchingType.Contains);
                    break;
                default:
                    throw new CssParseException(token);
            }
        }
        // An operator such as Equal with no identifier or string anywhere in the brackets fails
        // here, reported at the token current when the loop ended.
        if (selector.Matching() != MatchingType.EqualName && selector.Operand() == null)
        {
            throw new CssParseException(reader.CurrentToken());
        }
    }
}
