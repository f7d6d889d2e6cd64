/// <summary>
/// ParseKeyframesRule reads a keyframes rule from the token stream in two loops. After it skips to
/// the keyframes token, the first loop passes over ignorable tokens, takes one identifier as the
/// rule name and stops at the opening brace. A second identifier, or any other token, throws
/// ParseException2. The second loop reads frames. Each frame starts with from, to or a percentage,
/// which must be followed directly by an opening brace. ValueReader then reads the declaration
/// terms into a StyleCollection, which is wrapped in a KeyframeRule and added to the rule's list
/// before the stream is advanced again. A closing brace ends the loop, and any other token throws.
/// If the stream runs out, the method returns what it has built, which is null when no name was
/// read.
/// </summary>
internal class KeyframesRuleParser {
    private CssDocumentContext context;
    public KeyframesRuleParser(CssDocumentContext context) {
        this.context = context;
    }
    public KeyframesRule ParseKeyframesRule(TokenStream inputEx) {
        CssToken reader = null;
        KeyframesRule keyframesRule = null;
        System.Collections.Generic.IList<CssTerm> stmts;
        StyleCollection blocks;
        CssRule decl;
        ParseContext.SkipToFollowToken(inputEx,
                    ParseContext.Use.KeyframesRules);
        while (inputEx.MoveNext(true)) {
            if (TokenChecker.IsIgnorable(inputEx.Current)) {
                continue;
            }
            if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident
                        == inputEx.Current.GetTokenType())
            {
                if (keyframesRule != null) {
                    throw new ParseException2(inputEx.Current);
                }
                keyframesRule = new KeyframesRuleNode(inputEx.Current);
                continue;
            }
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket
                        == inputEx.Current.GetTokenType())
            {
                break;
            }
            throw new ParseException2(inputEx.Current);
        }
        inputEx.Match(TokenPattern.ForType(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
        while (inputEx.MoveNext(true)) {
            if (TokenChecker.IsIgnorable(inputEx.Current)) {
                continue;
            }
            LanvoDex.General.Paper.Css.Parser.TokenType type = inputEx.Current.GetTokenType();
            if ((LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFrom != type)
                        && (LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTo != type)
                        && (LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent != type))
            {
                if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket == type) {
                    break;
                }
                throw new ParseException2(inputEx.Current);
            }
            reader = inputEx.Current;
            if (!inputEx.MoveNext(true)) {
                throw new ParseException2(reader);
            }
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket
                        != inputEx.Current.GetTokenType())
            {
                throw new ParseException2(inputEx.Current);
            }
            stmts = new ValueReader(context).ReadTerms(inputEx);
            blocks = new StyleCollection();
            blocks.AddRange(stmts);
            decl = new KeyframeRule(reader,
                        blocks);
            keyframesRule.GetRules().Add(decl);
            ParseContext.SkipToFollowToken(inputEx,
                        ParseContext.Use.KeyframesRules);
            inputEx.Match(TokenPattern.ForType(LanvoDex.General.Paper.Css.Parser.TokenType.Ident));
            inputEx.Consume(TokenPattern.ForType(LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket));
        }
        return keyframesRule;
    }
}
