/*
 * Parses a CSS rule block that follows a list of match conditions. One MediaDirective is created
 * per condition, then each selector list and its declarations are parsed and copied into every
 * directive. Parsing stops at a closing curly bracket or when the reader runs out of tokens. A
 * CssParseException in one rule is logged and recorded in the context's errors, so later rules can
 * still be parsed.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class CssRuleParser {
    private ParseContext3 context; 
    public CssRuleParser(ParseContext3 context) {
        this.context = context; 
    }

    public IList<CssRule> ParseRules(TokenReader reader) {
        IList<IMatchCondition> conditions = new RuleListParser().Parse(reader); 
        IList<CssRule> rules = new List<CssRule>(); 
        foreach (IMatchCondition condition in conditions) {
            rules.Add(new MediaDirective(condition)); 
        }

        // The Expect pair runs here before the loop and again in the finally block after every
        // rule, whether it parsed or failed.
        ParseContext2.Expect(reader, ParseContext2.Use.Rules); 
        ParseContext2.Expect(reader, TokenType.RigthCurlyBracket); 

        while (reader.TryAdvance(true)) {
            TokenType type = reader.CurrentToken().GetTokenType();
            if (type == TokenType.Invalid) {
                throw new CssParseException(reader.CurrentToken()); 
            }

            // Comments, bad comments and CDO/CDC markers between rules are skipped.
            if (type == TokenType.Comment || type == TokenType.BadComment || type == TokenType.Cdo || type == TokenType.Cdc) {
                continue; 
            }

            // A closing bracket ends the block and returns the rules collected so far.
            if (type == TokenType.RigthCurlyBracket) {
                return rules;
            }

            CssSelectorParser selectorParser = new CssSelectorParser(); 
            try { 
                IList<CssSelector> selectors = selectorParser.ParseSelectorList(reader);
                IList<ValueItem> declarations = new ValueResolver(context).ParseDeclarations(reader); 
                // Every directive gets one DeclarationWrapper per selector, each filled with the
                // same declarations. With 2 conditions and 3 selectors, 6 wrappers are added.
                foreach (CssRule rule in rules) {
                    foreach (CssSelector selector in selectors) {
                        DeclarationWrapper wrapper = new DeclarationWrapper(selector); 
                        wrapper.Values().AddRange(declarations); 
                        rule.Declarations().Add(wrapper); 
                    }
                }
            } catch (CssParseException exception) {
                ErrorLogger.Log(exception); 
                context.Errors().Add(new TokenWrapper(exception.GetToken())); 
                // For recovery, the reader accepts a closing bracket, then the finally block runs
                // as it does on success.
                reader.Accept(TokenType.RigthCurlyBracket); 
            } finally {
                ParseContext2.Expect(reader, ParseContext2.Use.Rules); 
                ParseContext2.Expect(reader, TokenType.RigthCurlyBracket); 
            }
        }

        // Reached when the reader runs out of tokens before a closing bracket.
        return rules;
    }
}
