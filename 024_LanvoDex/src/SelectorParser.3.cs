/*
 * Turns a CSS selector list, read token by token from a TokenStream, into selector objects.
 * ParseSelectorList splits the list on commas, ParseSelector joins compound parts with
 * combinators, PartialSelector chains adjacent simple selectors, and SimpleSelector builds a
 * single type, id, class, universal, pseudo, attribute or functional selector. All of these
 * methods share the stream's current position. Each returns with the first token it did not
 * consume still current, and its caller inspects that token to decide what comes next. An
 * unexpected token raises a TokenException that carries the token.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SelectorParser
{
    /// <summary>
    /// Reads selectors until the token left current after one is a left curly bracket, then returns
    /// with that bracket still current. Otherwise the current token is expected to be a comma, and
    /// MoveNext steps past it. If the stream ends first, the selectors read so far are returned.
    /// </summary>
    public IList<ActionHelper> ParseSelectorList(TokenStream tokenStream)
    {
        ActionHelper selector;
        var selectors = new List<ActionHelper>();

        do
        {
            selector = ParseSelector(tokenStream);
            // A null selector means the first token was already a terminator, as in an empty entry
            // between two commas, so it is reported as an error.
            if (selector == null)
                throw new TokenException(tokenStream.GetCurrent());

            selectors.Add(selector);
            if (TokenType.LeftCurlyBracket == tokenStream.GetCurrent().GetTokenType())
                break;
        }
        while (tokenStream.MoveNext());

        return selectors;
    }

    /// <summary>
    /// Builds a left-nested chain: for "a &gt; b c" the result is
    /// CombinatorSelector(CombinatorSelector(a, b, Child), c, Descendant).
    /// </summary>
    private ActionHelper ParseSelector(TokenStream tokenStream)
    {
        ActionHelper selector = PartialSelector(tokenStream);

        while (true)
        {
            TokenType currentType = tokenStream.GetCurrent().GetTokenType();
            if (TokenType.LeftCurlyBracket == currentType || TokenType.Comma == currentType)
                return selector;

            // Descendant stays the combinator when only whitespace separates two parts; an
            // explicit +, > or ~ below replaces it.
            var combine = Combinator.Descendant;
            if (TokenType.S == currentType)
                tokenStream.SkipWhitespace(true);

            switch (tokenStream.GetCurrent().GetTokenType())
            {
                case TokenType.Plus:
                    combine = Combinator.Sibling;
                    tokenStream.SkipWhitespace(true);
                    break;

                case TokenType.GreaterThanSign:
                    combine = Combinator.Child;
                    tokenStream.SkipWhitespace(true);
                    break;

                case TokenType.Tilde:
                    combine = Combinator.IndirectSibling;
                    tokenStream.SkipWhitespace(true);
                    break;

                // Whitespace just before the block or a comma is trailing, so it does not create a
                // descendant combinator.
                case TokenType.LeftCurlyBracket:
                case TokenType.Comma:
                    return selector;
            }

            selector = new CombinatorSelector(selector, PartialSelector(tokenStream), combine);

            currentType = tokenStream.GetCurrent().GetTokenType();
            if (TokenType.LeftCurlyBracket == currentType || TokenType.Comma == currentType)
                return selector;

            if (!tokenStream.SkipWhitespace(true))
                return selector;
        }
    }

    private ActionHelper PartialSelector(TokenStream tokenStream)
    {
        ActionHelper selector = null;

        do
        {
            ComponentValue2 token = tokenStream.GetCurrent();
            TokenType type = token.GetTokenType();
            switch (type)
            {
                // These tokens end the compound part and are left current for ParseSelector.
                // Returning null when nothing was read lets the caller detect an empty selector.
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
                    // Adjacent simple selectors with no whitespace between them, such as a.b#c,
                    // fold into CompoundSelector(CompoundSelector(a, .b), #c).
                    if (selector == null)
                        selector = SimpleSelector(tokenStream);
                    else
                        selector = new CompoundSelector(selector, SimpleSelector(tokenStream));
                    break;

                default:
                    throw new TokenException(token);
            }
        }
        while (tokenStream.MoveNext());

        return selector;
    }

    private ActionHelper SimpleSelector(TokenStream tokenStream)
    {
        ComponentValue2 token = tokenStream.GetCurrent();
        TokenType type = token.GetTokenType();

        switch (type)
        {
            case TokenType.Type:
                return ActionHelper.CreateTypeSelector(token);

            case TokenType.Id:
                return ActionHelper.CreateIdSelector(token);

            case TokenType.Class:
                return ActionHelper.CreateClassSelector(token);

            case TokenType.Universal:
                return ActionHelper.CreateUniversalSelector(token);

            case TokenType.Pseudo:
                return ActionHelper.CreatePseudoSelector(token);

            case TokenType.Attribute:
                var selector = new AttributeSelector(token);

                // The parse context is in attribute mode only while the bracket contents are read
                // and is then switched back to rules, so tokens after the closing bracket are read
                // in rule mode.
                ParseContext.Switch(tokenStream, ParseContext.Use.AttributeSelector);
                ParseAttributeSelector(tokenStream, ref selector);
                ParseContext.Switch(tokenStream, ParseContext.Use.Rules);
                return selector;

            case TokenType.Function:
                // :not() takes exactly one simple selector with optional whitespace around it and
                // must be closed by the right round bracket, or a TokenException is thrown.
                if (token.GetValue().Equals("not", StringComparison.OrdinalIgnoreCase))
                {
                    tokenStream.SkipWhitespace(true);
                    ActionHelper notSelector = new NegatedSelector(SimpleSelector(tokenStream));
                    tokenStream.SkipWhitespace(true);
                    if (tokenStream.GetCurrent().GetTokenType() != TokenType.RigthRoundBracket)
                    {
                        throw new TokenException(tokenStream.GetCurrent());
                    }

                    return notSelector;
                }

                // Other functions have their arguments read with the NthChildExp matcher pushed,
                // and that matcher is popped right after the arguments are read.
                TokenMatcher matcher = TokenMatcher.GetMatcher(TokenType.NthChildExp);
                tokenStream.PushMatcher(matcher);
                IList<ComponentValue2> arguments = ParseArguments(tokenStream);
                tokenStream.PopMatcher(matcher);
                return ActionBase.CreatePseudoSelector(token, arguments);

            default:
                throw new TokenException(token);
        }
    }

    /// <summary>
    /// Collects the tokens after the function token up to the right round bracket and drops commas.
    /// Whitespace ignoring is turned off so whitespace tokens inside the argument are kept, and the
    /// finally block restores the caller's setting even when an exception is thrown. A call with no
    /// argument tokens, such as an empty pair of brackets, throws with the function token.
    /// </summary>
    private static IList<ComponentValue2> ParseArguments(TokenStream tokenStream)
    {
        ComponentValue2 start = tokenStream.GetCurrent();
        var arguments = new List<ComponentValue2>();
        bool ignoreWhitespace = tokenStream.GetIgnoreWhitespace();
        tokenStream.SetIgnoreWhitespace(false);
        try
        {
            while (tokenStream.MoveNext())
            {
                ComponentValue2 token = tokenStream.GetCurrent();
                if (token.GetTokenType() == TokenType.RigthRoundBracket)
                    break;

                if (token.GetTokenType() != TokenType.Comma)
                    arguments.Add(token);
            }

            if (arguments.Count == 0)
                throw new TokenException(start);

            return arguments;
        }
        finally
        {
            tokenStream.SetIgnoreWhitespace(ignoreWhitespace);
        }
    }

    /// <summary>
    /// Reads tokens up to the right square bracket. With no operator the selector stays EqualName,
    /// which tests only that the attribute exists. An operator token sets the matching type, and a
    /// later operator replaces an earlier one.
    /// </summary>
    private static void ParseAttributeSelector(TokenStream tokenStream, ref AttributeSelector selector)
    {
        selector.SetMatchingType(MatchingType.EqualName);

        while (tokenStream.MoveNext())
        {
            ComponentValue2 token = tokenStream.GetCurrent();
            if (token.GetTokenType() == TokenType.RigthSquareBracket)
                break;

            switch (token.GetTokenType())
            {
                // An unquoted value is also an Ident, so it overwrites the name set here rather
                // than becoming the value.
                case TokenType.Ident:
                    selector.SetValueName(token.GetName());
                    break;

                case TokenType.String:
                    // Trim removes any run of single or double quotes at either end, so 'en' and
                    // "en" both give en.
                    selector.SetValue(token.GetValue().Trim('\'', '\"'));
                    break;

                case TokenType.Equal:
                    selector.SetMatchingType(MatchingType.EqualValue);
                    break;

                case TokenType.InList:
                    selector.SetMatchingType(MatchingType.InList);
                    break;

                case TokenType.Hyphenated:
                    selector.SetMatchingType(MatchingType.Hyphenated);
                    break;

                case TokenType.BeginsWith:
                    selector.SetMatchingType(MatchingType.BeginsWith);
                    break;

                case TokenType.EndsWith:
                    selector.SetMatchingType(MatchingType.EndsWith);
                    break;

                case TokenType.Contains:
                    selector.SetMatchingType(MatchingType.Contains);
                    break;

                default:
                    throw new TokenException(token);
            }
        }

        // An operator without a quoted value, as in [lang|=], is rejected with the token that is
        // current at the end.
        if (selector.GetMatchingType() != MatchingType.EqualName && selector.GetValue() == null)
            throw new TokenException(tokenStream.GetCurrent());
    }
}
