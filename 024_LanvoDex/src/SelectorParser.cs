/*
 * Turns a stream of CSS tokens into selector objects: ParseSelectorList reads comma-separated
 * selectors up to a left curly bracket, ParserSelector chains sequences with combinators,
 * ParserSimpleSelectorSequence joins adjacent simple selectors into compound ones, and
 * ParserSimpleNext builds each simple selector, including :not, functional pseudo-classes and
 * attribute brackets. Every method shares the scanner's position: it starts with Current on its
 * first token and leaves Current on the token that stopped it, which the caller then inspects.
 * Unexpected tokens raise UrlParseException carrying the offending token.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SelectorParser
{
    /// <summary>
    /// Returns the selectors in source order and stops when a selector ends on the left curly
    /// bracket or the scanner runs out of tokens. When a selector ends on a comma, MoveNext steps
    /// past the comma before the next one is parsed.
    /// </summary>
    public IList<Selector> ParseSelectorList(CssTokenEnumerator scanner)
    {
        Selector selector;
        var selectorGroups = new List<Selector>();

        do
        {
            selector = ParserSelector(scanner);
            // Null comes back when a group begins directly on a comma or left curly bracket, for
            // example the empty group in "a,,b".
            if (null == selector)
            {
                throw new UrlParseException(scanner.Current);
            }

            selectorGroups.Add(selector);

            // Checked after adding so the last selector before the rule body is kept; without the
            // break, MoveNext would step past the bracket.
            if (scanner.Current.Type == TokenType.LeftCurlyBracket)
            {
                break;
            }
        }
        while (scanner.MoveNext());

        return selectorGroups;
    }

    /// <summary>
    /// Folds sequences left to right into CombinedSelector nodes, so "a &gt; b c" becomes
    /// Combined(Combined(a, b, Child), c, Descendant). Whitespace alone leaves the Descendant
    /// default; whitespace followed by &gt;, + or ~ gives that combinator instead.
    /// </summary>
    Selector ParserSelector(CssTokenEnumerator scanner)
    {
        Selector result = ParserSimpleSelectorSequence(scanner);
        Combinator combinator;

        while (TokenType.LeftCurlyBracket != scanner.Current.Type && TokenType.Comma != scanner.Current.Type)
        {
            combinator = Combinator.Descendant;

            // Whitespace before a combinator is stepped over here so the switch sees the
            // combinator itself.
            if (TokenType.S == scanner.Current.Type)
            {
                scanner.AdvanceToken(true);
            }

            var type = scanner.Current.Type;
            switch (type)
            {
                case TokenType.GreaterThanSign:
                    combinator = Combinator.Child;
                    scanner.AdvanceToken(true);
                    break;
                case TokenType.Plus:
                    combinator = Combinator.Sibling;
                    scanner.AdvanceToken(true);
                    break;
                case TokenType.Tilde:
                    combinator = Combinator.IndirectSibling;
                    scanner.AdvanceToken(true);
                    break;
                // Whitespace just before a comma or brace ends the selector without adding a
                // combinator.
                case TokenType.LeftCurlyBracket:
                case TokenType.Comma:
                    return result;
            }

            // The running result becomes the left side, so earlier parts sit deeper in the tree.
            result = new CombinedSelector(result, ParserSimpleSelectorSequence(scanner), combinator);

            if (TokenType.LeftCurlyBracket == scanner.Current.Type || TokenType.Comma == scanner.Current.Type)
            {
                break;
            }

            // Steps past the token that ended the right-hand sequence before looking for the next
            // combinator; ends the selector when no tokens remain.
            if (!scanner.AdvanceToken(true))
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Collects simple selectors with no whitespace between them, such as "div.a#b", into
    /// CompoundSelector(CompoundSelector(div, .a), #b). Returns on whitespace, comma, brace or a
    /// combinator, leaving that token current, and returns null when the first token is one of
    /// these.
    /// </summary>
    Selector ParserSimpleSelectorSequence(CssTokenEnumerator scanner)
    {
        Selector result = null;

        do
        {
            switch (scanner.Current.Type)
            {
                case TokenType.S:
                case TokenType.Comma:
                case TokenType.LeftCurlyBracket:
                case TokenType.Plus:
                case TokenType.GreaterThanSign:
                case TokenType.Tilde:
                    return result;
                case TokenType.Function:
                case TokenType.Class:
                case TokenType.Type:
                case TokenType.Universal:
                case TokenType.Pseudo:
                case TokenType.Id:
                case TokenType.Attribute:
                    if (null != result)
                    {
                        result = new CompoundSelector(result, ParserSimpleNext(scanner));
                    }
                    else
                    {
                        result = ParserSimpleNext(scanner);
                    }

                    break;
                default:
                    // Any other token type, such as a string, cannot appear in a selector
                    // sequence.
                    throw new UrlParseException(scanner.Current);
            }
        }
        while (scanner.MoveNext());

        return result;
    }

    /// <summary>
    /// Builds one simple selector from the current token. For :not, functions and attributes it
    /// reads further tokens and leaves Current on the closing bracket, so the caller's MoveNext
    /// steps past it.
    /// </summary>
    Selector ParserSimpleNext(CssTokenEnumerator scanner)
    {
        CssTokenReader tempToken = scanner.Current;
        TokenType type = tempToken.Type;
        switch (type)
        {
            case TokenType.Type: return Selector.Type(tempToken);
            case TokenType.Class: return Selector.Class(tempToken);
            case TokenType.Universal: return Selector.Universal(tempToken);
            case TokenType.Id: return Selector.Id(tempToken);
            case TokenType.Pseudo: return Selector.Pseudo(tempToken);
            case TokenType.Function:
                // :not takes exactly one simple selector; any token other than a right round
                // bracket after it is rejected, so ":not(.a.b)" throws.
                if (tempToken.Value.Equals(":not", StringComparison.OrdinalIgnoreCase))
                {
                    Selector simpleSelector;

                    scanner.AdvanceToken(true);
                    simpleSelector = new NotSelector(ParserSimpleNext(scanner));
                    scanner.AdvanceToken(true);
                    if (scanner.Current.Type != TokenType.RigthRoundBracket)
                    {
                        throw new UrlParseException(scanner.Current);
                    }

                    return simpleSelector;
                }

                // The NthChildExp expectation is registered on the scanner only while the
                // arguments are read and removed right after.
                var pattern = TokenExpectation.Create(TokenType.NthChildExp);
                scanner.AddPattern(pattern);
                var args = ParserPseduoParams(scanner);
                scanner.RemovePattern(pattern);
                return AttributeSelector.Pseudo(tempToken, args);
            case TokenType.Attribute:
                var attributeSelector = new AttributeSelector2(tempToken);

                // The scanner is switched to attribute-selector mode for the bracket contents and
                // back to rules mode afterwards.
                ParseModeScope.Apply(scanner, ParseModeScope.Use.AttributeSelector);
                ParserAttributeSelector(scanner, ref attributeSelector);
                ParseModeScope.Apply(scanner, ParseModeScope.Use.Rules);

                return attributeSelector;
            default: break;
        }

        throw new UrlParseException(tempToken);
    }

    /// <summary>
    /// Gathers the tokens between the function token and its right round bracket, dropping commas.
    /// Comment skipping is turned off for the read and restored in finally, even when an exception
    /// is thrown. An empty argument list, as in "lang()", throws with the function token.
    /// </summary>
    private static IList<CssTokenReader> ParserPseduoParams(CssTokenEnumerator scanner)
    {
        IList<CssTokenReader> result;
        CssTokenReader current = scanner.Current;
        var args = new List<CssTokenReader>();
        bool skipComments = scanner.SkipComments;

        scanner.SkipComments = false;

        try
        {
            while (scanner.MoveNext())
            {
                CssTokenReader token = scanner.Current;
                if (token.Type == TokenType.RigthRoundBracket)
                {
                    break;
                }

                if (token.Type == TokenType.Comma)
                {
                    continue;
                }

                args.Add(token);
            }

            if (args.Count <= 0)
            {
                throw new UrlParseException(current);
            }

            result = args;
        }
        finally
        {
            scanner.SkipComments = skipComments;
        }

        return result;
    }

    /// <summary>
    /// Reads tokens up to the right square bracket: an identifier or quoted string sets the value
    /// (quotes trimmed) and an operator token sets the match type, with the last of each winning.
    /// With no operator the match type stays EqualName; an operator without a value, as in
    /// "[href=]", throws.
    /// </summary>
    private static void ParserAttributeSelector(CssTokenEnumerator scanner, ref AttributeSelector2 selector)
    {
        CssTokenReader current;
        TokenType oldType;

        selector.MatchType = MatchingType.EqualName;

        while (scanner.MoveNext())
        {
            current = scanner.Current;
            if (TokenType.RigthSquareBracket == current.Type)
            {
                break;
            }

            oldType = current.Type;
            switch (oldType)
            {
                case TokenType.Ident:
                    selector.Value = current.Text;
                    break;
                case TokenType.Atkeyword:
                    throw new UrlParseException(current);
                case TokenType.String:
                    selector.Value = current.Value.Trim('\'', '"');
                    break;
                case TokenType.Equal:
                    selector.MatchType = MatchingType.EqualValue;
                    break;
                case TokenType.InList:
                    selector.MatchType = MatchingType.InList;
                    break;
                case TokenType.Hyphenated:
                    selector.MatchType = MatchingType.Hyphenated;
                    break;
                case TokenType.BeginsWith:
                    selector.MatchType = MatchingType.BeginsWith;
                    break;
                case TokenType.EndsWith:
                    selector.MatchType = MatchingType.EndsWith;
                    break;
                case TokenType.Contains:
                    selector.MatchType = MatchingType.Contains;
                    break;
                default:
                    throw new UrlParseException(current);
            }
        }

        if (selector.MatchType != MatchingType.EqualName && null == selector.Value)
        {
            throw new UrlParseException(scanner.Current);
        }
    }
}
