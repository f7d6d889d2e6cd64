/// <summary>
/// Turns CSS selector text from a CssTokenizer into AttributeSequence trees. ParseSelectorList
/// splits comma-separated selectors and stops at a left curly bracket. ParseSelector joins
/// simple-selector sequences with CombinatorSelector nodes, and ParseSimpleSelectorSequence chains
/// adjacent simple selectors with CombinedSelector. ParseSimpleSelector turns one token into a
/// selector and handles :not(, other functional pseudo-classes and attribute selectors. Every
/// method uses the tokenizer's Current token as a shared cursor, so each one starts on the token it
/// must read and relies on the callee to stop on a delimiter.
/// </summary>
internal class SelectorParser2 {
    /// <summary>
    /// Expects Current on the first selector token. Each selector ends with Current on a comma or
    /// left curly bracket, or at the end of input. A bracket ends the list, while a comma is
    /// stepped past by MoveNext, so "a, b {" yields two entries. A selector that starts with a
    /// delimiter gives null and throws.
    /// </summary>
    public System.Collections.Generic.IList<AttributeSequence> ParseSelectorList(CssTokenizer tokenizer) {
        System.Collections.Generic.List<AttributeSequence> list = new System.Collections.Generic.List<AttributeSequence>();
        do {
            AttributeSequence selector = ParseSelector(tokenizer);
            if (selector == null) {
                throw new UnexpectedTokenException(tokenizer.Current);
            }

            list.Add(selector);
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == tokenizer.Current.Kind) {
                break;
            }
        } while (tokenizer.MoveNext());

        return list;
    }
    
    private AttributeSequence ParseSelector(CssTokenizer tokenizer) {
        AttributeSequence selector = ParseSimpleSelectorSequence(tokenizer);
        // The loop builds a left-nested tree, so "a > b c" becomes
        // CombinatorSelector(CombinatorSelector(a, b, Child), c, Descendant).
        while (true) {
            LanvoDex.General.Paper.Css.Parser.TokenType tokenType = tokenizer.Current.Kind;
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == tokenType
                || LanvoDex.General.Paper.Css.Parser.TokenType.Comma == tokenType) {
                return selector;
            }

            // Descendant is the default, so whitespace followed by no +, > or ~ joins the two
            // sequences as descendant.
            LanvoDex.General.Paper.Css.Model.Combinator combinator = LanvoDex.General.Paper.Css.Model.Combinator.Descendant;
            if (LanvoDex.General.Paper.Css.Parser.TokenType.S == tokenType) {
                tokenizer.MoveNextToken(true);
            }

            // This is checked again after skipping whitespace so that trailing space before "{" or
            // "," ends the selector instead of starting a new sequence.
            tokenType = tokenizer.Current.Kind;
            switch (tokenType) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Comma:
            case LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket:
                return selector;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Plus:
                combinator = LanvoDex.General.Paper.Css.Model.Combinator.Sibling;
                tokenizer.MoveNextToken(true);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.GreaterThanSign:
                combinator = LanvoDex.General.Paper.Css.Model.Combinator.Child;
                tokenizer.MoveNextToken(true);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Tilde:
                combinator = LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling;
                tokenizer.MoveNextToken(true);
                break;
            }

            selector = new CombinatorSelector(selector, ParseSimpleSelectorSequence(tokenizer), combinator);
            tokenType = tokenizer.Current.Kind;
            // Returns when the right-hand sequence stopped on a comma or bracket, or when no token
            // follows. Otherwise the loop steps one token past the one that ended the sequence and
            // runs again.
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket == tokenType
                || LanvoDex.General.Paper.Css.Parser.TokenType.Comma == tokenType
                || !tokenizer.MoveNextToken(true)) {
                return selector;
            }
        }
    }
    
    /// <summary>
    /// Collects adjacent simple selectors written without whitespace, so three of them, A, B and C,
    /// become CombinedSelector(CombinedSelector(A, B), C). It stops on whitespace, a comma, a
    /// bracket or a combinator without consuming it, so the caller sees that delimiter. It returns
    /// null if the delimiter is the first token, and any other token kind throws.
    /// </summary>
    private AttributeSequence ParseSimpleSelectorSequence(CssTokenizer tokenizer) {
        AttributeSequence sequence = null;
        do {
            Token token = tokenizer.Current;
            switch (token.Kind) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.S:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Comma:
            case LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Plus:
            case LanvoDex.General.Paper.Css.Parser.TokenType.GreaterThanSign:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Tilde:
                return sequence;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Function:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Class:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Type:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Universal:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Id:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Pseudo:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Attribute:
                if (sequence != null) {
                    sequence = new CombinedSelector(sequence, ParseSimpleSelector(tokenizer));
                } else {
                    sequence = ParseSimpleSelector(tokenizer);
                }

                break;
            default:
                throw new UnexpectedTokenException(token);
            }
        } while (tokenizer.MoveNext());

        // Reached only when the tokenizer runs out, returning whatever was collected.
        return sequence;
    }
    
    /// <summary>
    /// Plain kinds are built from the single Current token without moving the tokenizer. The
    /// function and attribute cases read further tokens and leave Current on their closing bracket.
    /// </summary>
    private AttributeSequence ParseSimpleSelector(CssTokenizer tokenizer) {
        Token token = tokenizer.Current;
        switch (token.Kind) {
        case LanvoDex.General.Paper.Css.Parser.TokenType.Function:
            // "not" matches in any case. The argument must be exactly one simple selector followed
            // directly by ")", so ":not(.a.b)" throws because the token after .a is not the
            // bracket.
            if (token.Value.Equals("not", System.StringComparison.OrdinalIgnoreCase)) {
                tokenizer.MoveNextToken(true);
                AttributeSequence negated = new NotRule(ParseSimpleSelector(tokenizer));
                tokenizer.MoveNextToken(true);
                if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthRoundBracket == tokenizer.Current.Kind) {
                    return negated;
                }

                throw new UnexpectedTokenException(tokenizer.Current);
            }
            
            // The NthChildExp pattern is added to the tokenizer only while the function's
            // arguments are read, then removed so later tokenizing is unaffected.
            TokenPattern pattern = TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.NthChildExp);
            tokenizer.AddMatcher(pattern);
            System.Collections.Generic.IList<Token> arguments = ParseFunctionArguments(tokenizer);
            tokenizer.RemoveMatcher(pattern);
            return PseudoClassSelector.CreateFunctional(token, arguments);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Class:
            return AttributeSequence.CreateType(token);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Type:
            return AttributeSequence.CreateAttribute(token);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Universal:
            return AttributeSequence.CreateUniversal(token);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Id:
            return AttributeSequence.CreateClass(token);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Pseudo:
            return AttributeSequence.CreatePseudo(token);
        case LanvoDex.General.Paper.Css.Parser.TokenType.Attribute:
            SelectorMatcher2 matcher = new SelectorMatcher2(token);
            // The grammar must switch before ParseAttributeSelector calls MoveNext, so the tokens
            // inside the brackets are read with the attribute-selector grammar. Afterwards it is
            // set back to Rules for the rest of the selector.
            CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.AttributeSelector);
            ParseAttributeSelector(tokenizer, ref matcher);
            CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Rules);
            return matcher;
        default:
            throw new UnexpectedTokenException(token);
        }
    }
    
    /// <summary>
    /// Reads tokens after the function token up to the right round bracket and drops commas, so
    /// "f(a, b)" gives [a, b]. Comment tokens are switched off during the scan, and the finally
    /// block restores the caller's setting even when the method throws. An empty argument list
    /// throws and reports the function token.
    /// </summary>
    private static System.Collections.Generic.IList<Token> ParseFunctionArguments(CssTokenizer tokenizer) {
        Token functionToken = tokenizer.Current;
        System.Collections.Generic.List<Token> list = new System.Collections.Generic.List<Token>();
        bool includeComments = tokenizer.GetIncludeComments();
        tokenizer.SetIncludeComments(false);
        try {
            while (tokenizer.MoveNext()) {
                Token token = tokenizer.Current;
                if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthRoundBracket == token.Kind) {
                    break;
                }

                if (LanvoDex.General.Paper.Css.Parser.TokenType.Comma == token.Kind) {
                    continue;
                }

                list.Add(token);
            }

            if (list.Count != 0) {
                return list;
            }

            throw new UnexpectedTokenException(functionToken);
        } finally {
            tokenizer.SetIncludeComments(includeComments);
        }
    }
    
    /// <summary>
    /// Starts in EqualName mode, which is the bare [name] form. Each operator token overwrites the
    /// mode and each ident or string overwrites the value, so the last of each wins. Current ends
    /// on the right square bracket, or at the end of input if none is found.
    /// </summary>
    private static void ParseAttributeSelector(CssTokenizer tokenizer, ref SelectorMatcher2 matcher) {
        matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.EqualName);
        while (tokenizer.MoveNext()) {
            Token token = tokenizer.Current;
            if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthSquareBracket == token.Kind) {
                break;
            }

            switch (token.Kind) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                matcher.SetValue(token.NormalizedValue);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                // Trim removes every leading and trailing quote of either kind, so "'en'" and
                // "\"en\"" both become en.
                matcher.SetValue(token.Value.Trim(new char[]{'\'', '"'}));
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Equal:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.EqualValue);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.InList:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.InList);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Hyphenated:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.Hyphenated);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.BeginsWith:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.BeginsWith);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.EndsWith:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.EndsWith);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.Contains:
                matcher.SetMatchMode(LanvoDex.General.Paper.Css.Model.MatchingType.Contains);
                break;
            default:
                throw new UnexpectedTokenException(token);
            }
        }

        // An operator must be followed by a value: a BeginsWith mode with no ident or string
        // throws, while a bare name keeps EqualName and needs no value.
        if (LanvoDex.General.Paper.Css.Model.MatchingType.EqualName != matcher.MatchMode && matcher.Value == null) {
            throw new UnexpectedTokenException(tokenizer.Current);
        }
    }
}
