/*
 * Reads the body of a block-level rule from a token stream. It first builds one MediaDirective per
 * block returned by BlockParser, then reads rule sets up to the closing right curly bracket. Each
 * MediaDirective gets one Declaration per parsed selector, each filled with the same declarations.
 * Syntax errors inside a rule set are recorded on the document's Config, and parsing skips to the
 * next right curly bracket.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleListReader
{
    private DocumentModel document;

    public RuleListReader(DocumentModel parent)
    {
        document = parent;
    }

    public IList<CssRule> ParseRules(TokenReader tokenSource)
    {
        IList<Block2> selectors = new BlockParser().ParseBlocks(tokenSource);
        IList<CssRule> rules = new List<CssRule>();

        foreach (Block2 selector in selectors)
        {
            rules.Add(new MediaDirective(selector));
        }

        CssGrammar.ParseByUse(tokenSource, CssGrammar.Use.Rules);
        CssGrammar.ExpectSequence(tokenSource, new TokenType[] { TokenType.RigthCurlyBracket });

        while (tokenSource.ReadNext(true))
        {
            switch (tokenSource.Current.Type)
            {
                // An invalid token is thrown before the try below, so it is not caught and
                // recorded there.
                case TokenType.Invalid:
                    throw new CssUnexpectedTokenException(tokenSource.Current);

                case TokenType.Cdo:
                case TokenType.Cdc:
                case TokenType.Comment:
                case TokenType.BadComment:
                    continue;

                case TokenType.RigthCurlyBracket:
                    return rules;
            }

            #region Exceptions
            try
            {
                //часть синтактического разбора стиля CSS

                #region Interpretation
                IList<ActionFilterBase> properties = new SelectorParser().ParseSelectors(tokenSource);
                IList<CssPropertyBase> directive = new DeclarationParser(document).ParseDeclarations(tokenSource);
                // Here properties holds the parsed selectors and directive holds the declarations;
                // every rule gets one Declaration per selector, each given the same declarations.
                foreach (CssRule selector in rules)
                {
                    foreach (ActionFilterBase property in properties)
                    {
                        Declaration rule = new Declaration(property);
                        rule.Properties.AddRange(directive);
                        selector.Declarations.Add(rule);
                    }
                }
                #endregion
            }
            catch (CssUnexpectedTokenException exception)
            {
                //обнаружена ошибка CSS
                ResourceStyleResolver.RethrowIfEnabled(exception);

                // After the error is recorded, SkipTo moves the stream to the next right curly
                // bracket so that reading resumes after the broken rule set.
                this.document.Config.AddError(new ParseError(exception.Token()));

                tokenSource.SkipTo(new TokenType[] { TokenType.RigthCurlyBracket });
            }
            finally
            {
                CssGrammar.ParseByUse(tokenSource, CssGrammar.Use.Rules);
                CssGrammar.ExpectSequence(tokenSource, new TokenType[] { TokenType.RigthCurlyBracket });
            }
            #endregion
        }

        return rules;
    }
}
