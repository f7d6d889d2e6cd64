/*
 * Parses a block of style rules that sits under media conditions. One MediaDirective is made per
 * parsed condition, and each rule found afterwards is copied into each directive's body, so the
 * returned list carries the conditions together with their rules.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleParser
{
    private ReportDocument m_document;

    public RuleParser(ReportDocument document)
    {
        m_document = document;
    }

    public IList<CssDirective> ParseRules(CssTokenizer tokenizer)
    {
        IList<ICondition> conditions = new MediaQueryParser().ParseMediaRules(tokenizer);
        IList<CssDirective> directives = new List<CssDirective>();
        foreach (ICondition condition in conditions)
        {
            directives.Add(new MediaDirective(condition));
        }

        CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Rules);
        CssGrammar.ParseTokens(tokenizer, new TokenType[] { TokenType.RigthCurlyBracket });

        // An invalid token ends parsing with an exception, because it is thrown outside the try.
        // Comments and CDO/CDC markers are skipped, and a closing brace ends the block.
        while (tokenizer.MoveNextToken(true))
        {
            TokenType kind = tokenizer.GetCurrentToken().Kind;
            if (kind == TokenType.Invalid)
            {
                throw new UnexpectedTokenException(tokenizer.GetCurrentToken());
            }
            if (kind == TokenType.Comment || kind == TokenType.BadComment || kind == TokenType.Cdo || kind == TokenType.Cdc)
            {
                continue;
            }
            if (kind == TokenType.RigthCurlyBracket)
            {
                break;
            }

            try
            {
                // Each selector gets its own SelectorHolder sharing one property list, so two
                // conditions and three selectors add six rules. With no conditions, the parsed
                // rules are attached nowhere.
                IList<AttributeSequence> selectors = new SelectorParser2().ParseSelectorList(tokenizer);
                IList<CssProperty> properties = new ComplexSelectorParser(m_document).ParseDeclarations(tokenizer);
                foreach (CssDirective directive in directives)
                {
                    foreach (AttributeSequence selector in selectors)
                    {
                        SelectorHolder rule = new SelectorHolder(selector);
                        rule.CompiledSelector().SetProperties(properties);
                        directive.GetBody().AddChild(rule);
                    }
                }
            }
            catch (UnexpectedTokenException ex)
            {
                StyleResolver.LogException(ex);
                m_document.GetFooter().Report(new TokenHandle(ex.Token()));
                tokenizer.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket });
            }
            finally
            {
                CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Rules);
                CssGrammar.ParseTokens(tokenizer, new TokenType[] { TokenType.RigthCurlyBracket });
            }
        }
        return directives;
    }
}
