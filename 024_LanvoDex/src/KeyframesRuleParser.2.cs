/*
 * Parses the body of a keyframes rule from a CSS token stream into a rule object holding one
 * keyframe per selector. A first loop reads the rule's single identifier name up to the opening
 * curly bracket. A second loop reads each from, to or percentage selector and its curly-bracketed
 * declaration list, wraps the declarations in a CssStyleOwner and adds a KeyframeSet to the rule.
 * ParseModeScope.Apply and the pattern calls on the enumerator set which tokens are expected at
 * each stage, and any unexpected token throws UrlParseException.
 */
using System.Collections.Generic;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class KeyframesRuleParser
{
    private ReportBuilder builder;
    public KeyframesRuleParser(ReportBuilder reportBuilder)
    {
        builder = reportBuilder;
    }
    public IFontProvider ParseKeyframes(CssTokenEnumerator tokens)
    {
        CssTokenReader selector = default;
        IFontProvider rule = null;
        IList<CssPropertyBase> declarations;
        CssStyleOwner style;
        KeyframeDeclaration keyframe;
        ParseModeScope.Apply(tokens, ParseModeScope.Use.KeyframesRules);
        while (tokens.AdvanceToken(true))
        {
            if (CssSelectorHelper.IsCommentOrCdc(tokens.CurrentToken()))
            {
                continue;
            }
            if (tokens.CurrentToken().GetTokenType() != TokenType.Ident)
            {
                // Any token other than an identifier or the opening curly bracket is a syntax
                // error at this point.
                if (tokens.CurrentToken().GetTokenType() != TokenType.LeftCurlyBracket)
                {
                    throw new UrlParseException(tokens.CurrentToken());
                }
                // The opening curly bracket ends the name phase. If no identifier came before it,
                // rule is still null.
                break;
            }
            // A second identifier would give the rule two names, so it is rejected.
            if (rule != null)
            {
                throw new UrlParseException(tokens.CurrentToken());
            }
            rule = new KeyframesRuleImpl(tokens.CurrentToken());
        }
        tokens.RemovePattern(TokenExpectation.Of(TokenType.Ident));
        while (tokens.AdvanceToken(true))
        {
            if (CssSelectorHelper.IsCommentOrCdc(tokens.CurrentToken()))
            {
                continue;
            }
            TokenType tokenType = tokens.CurrentToken().GetTokenType();
            if (tokenType != TokenType.KeywordFrom && tokenType != TokenType.KeywordTo && tokenType != TokenType.ValuePercent)
            {
                if (tokenType == TokenType.RigthCurlyBracket)
                {
                    break;
                }
                throw new UrlParseException(tokens.CurrentToken());
            }
            selector = tokens.CurrentToken();
            // A selector must be followed by a token; a stream ending right after it throws,
            // reporting the selector token.
            if (!tokens.AdvanceToken(true))
            {
                throw new UrlParseException(selector);
            }
            if (tokens.CurrentToken().GetTokenType() != TokenType.LeftCurlyBracket)
            {
                throw new UrlParseException(tokens.CurrentToken());
            }
            // DeclarationListParser consumes the tokens of the block that follows the opening
            // curly bracket.
            declarations = new DeclarationListParser(builder).Parse(tokens);
            style = new CssStyleOwner();
            style.SetDeclarations(declarations);
            keyframe = new KeyframeSet(selector, style);
            rule.Rules().Add(keyframe);
            // Mode and expectations are set again before the next selector, as after the name
            // loop, and the closing curly bracket is added as an allowed token.
            ParseModeScope.Apply(tokens, ParseModeScope.Use.KeyframesRules);
            tokens.RemovePattern(TokenExpectation.Of(TokenType.Ident));
            tokens.AddPattern(TokenExpectation.Of(TokenType.RigthCurlyBracket));
        }
        // If the tokens run out before a closing bracket, the rule is returned with whatever
        // keyframes were read by then.
        return rule;
    }
}
