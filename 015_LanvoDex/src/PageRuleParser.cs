/*
 * Parses a CSS page rule from a CssTokenizer into a PageDirective. ParsePageRule reads pseudo-page
 * tokens up to the opening brace and chains them onto a universal selector. It then hands the
 * tokenizer to ParseBody, which reads declarations and nested margin boxes through the matching
 * closing brace, calling itself for each margin box. Declarations become properties on the rule's
 * one selector holder, and margin boxes become separate rules. A declaration that fails is logged,
 * its token goes into the document footer, and parsing resumes at the next ';' or '}'.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class PageRuleParser
{
    #region
    /// <summary>
    /// Document handed to each property's ComputeValue, and whose footer collects the tokens of
    /// declarations that failed to parse.
    /// </summary>
    private ReportDocument m_document;
    #endregion

    #region
    public PageRuleParser(ReportDocument document)
    {
        this.m_document = document;
    }
    #endregion

    #region
    /// <summary>
    /// Stops at the first '{' or when the tokenizer runs out. Example: ":first :left {" yields
    /// CombinedSelector(CombinedSelector(universal, :first), :left). With no brace, body stays null
    /// and the directive gets a bare holder.
    /// </summary>
    public CssDirective ParsePageRule(CssTokenizer tokenizer)
    {
        // Page-rule grammar is set before any selector token is read, so the pseudo-page kinds
        // tested below can come back from the tokenizer.
        CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.PageRules);
        AttributeSequence selector = AttributeSequence.CreateUniversal(Token.CreateEmpty());
        PageBody body = null;
        bool isBodyRead = false;

        while (!isBodyRead && tokenizer.MoveNextToken(true))
        {
            Token token = tokenizer.CurrentToken();
            TokenType type = token.Kind;

            if (type == TokenType.LeftCurlyBracket)
            {
                body = ParseBody(tokenizer);
                isBodyRead = true;
                continue;
            }

            // Any token other than the three pseudo-page kinds before the brace throws, and
            // nothing here catches it, so the whole rule fails.
            switch (type)
            {
                case TokenType.PageRuleFirst:
                case TokenType.PageRuleLeft:
                case TokenType.PageRuleRight:
                    selector = new CombinedSelector(selector, AttributeSequence.CreatePseudo(token));
                    break;
                default:
                    throw new UnexpectedTokenException(token);
            }
        }

        PageDirective pageRule = new PageDirective();
        SelectorHolder holder = new SelectorHolder(selector);
        // The holder is added even without a body, so every returned directive has exactly one
        // selector holder in its body.
        if (body != null)
        {
            holder.CompiledSelector().SetProperties(body.Declarations);
        }
        pageRule.GetBody().Add(holder);
        if (body != null)
        {
            pageRule.GetRules().AddRange(body.MarginBoxes);
        }
        return pageRule;
    }
    #endregion

    #region
    /// <summary>
    /// Returns at the '}' that closes this body, or with whatever was collected if the tokenizer
    /// runs out first. A nested margin-box body is read by a recursive call on the same tokenizer,
    /// and the outer loop then continues after that box's '}'.
    /// </summary>
    private PageBody ParseBody(CssTokenizer tokenizer)
    {
        CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Properties);
        CssGrammar.ParseMarginSymbols(tokenizer);
        // Comments are excluded here, and comment tokens that still arrive are skipped in the
        // loop.
        tokenizer.SetIncludeComments(false);
        PageBody body = new PageBody();

        while (tokenizer.MoveNextToken(true))
        {
            Token token = tokenizer.CurrentToken();
            TokenType type = token.Kind;

            if (type == TokenType.RigthCurlyBracket)
            {
                return body;
            }

            // Separators and stray comment markers between declarations carry nothing and are
            // passed over.
            if (type == TokenType.Comment
                || type == TokenType.BadComment
                || type == TokenType.Cdo
                || type == TokenType.Cdc
                || type == TokenType.Semicolon)
            {
                continue;
            }

            // A margin symbol is turned into a MarginBox, the next token must be '{', and the
            // recursive call consumes through the box's '}'. Only its Declarations are used,
            // wrapped in a universal selector holder inside the box's own NodeList2.
            if (CssParsingHelper.IsBorderSymbol(token))
            {
                MarginBox marginBox = CssConverterRegistry.GetConverter<MarginBox>().Parse(tokenizer.CurrentToken());
                CssGrammar.ParseTokens(tokenizer, new TokenType[] { TokenType.LeftCurlyBracket });
                tokenizer.MoveNextToken(true);
                CssParsingHelper.ExpectToken(tokenizer.CurrentToken(), TokenType.LeftCurlyBracket);
                PageBody marginBody = ParseBody(tokenizer);
                NodeList2 nodes = new NodeList2();
                SelectorHolder holder = new SelectorHolder(AttributeSequence.CreateUniversal(Token.CreateEmpty()));
                holder.CompiledSelector().SetProperties(marginBody.Declarations);
                nodes.Add(holder);
                MarginBoxContext context = new MarginBoxContext(marginBox, nodes);
                body.MarginBoxes.Add(context);
                continue;
            }

            // The vendor prefix is split off before lookup. An unknown name throws outside the try
            // below, so it escapes ParseBody and ParsePageRule instead of being skipped like a bad
            // value.
            string name = token.Value;
            Vendor vendor;
            PrefixSplitter.Split(name, out vendor, out name);
            CssPropertyDefinition definition = CssPropertyDefinition.LookupByName(name);
            if (definition == null)
            {
                throw new UnexpectedTokenException(tokenizer.CurrentToken());
            }

            try
            {
                try
                {
                    // An unsupported property kind throws inside the try, so it is handled like a
                    // malformed value: logged and skipped, with parsing continuing.
                    EnsureSupported(definition.GetPropertyKind(), tokenizer.CurrentToken());
                    CssGrammar.ParseCached(tokenizer, definition);
                    body.Declarations.Add(definition.ComputeValue(tokenizer.CurrentToken(), ComplexSelectorParser.ParseTokenList(tokenizer), m_document));
                    // If value parsing stopped on '}', this declaration also closed the body.
                    // Otherwise the loop moves on to the next token.
                    if (tokenizer.CurrentToken().Kind == TokenType.RigthCurlyBracket)
                    {
                        return body;
                    }
                }
                catch (UnexpectedTokenException exception)
                {
                    // Recovery keeps the rest of the rule. The error is logged, the offending
                    // token is recorded in the document footer, and the tokenizer is driven toward
                    // the next ';' or '}'.
                    StyleResolver.LogError(exception);
                    m_document.GetFooter().Add(new TokenHandle(exception.Token()));
                    CssGrammar.ReadTokens(tokenizer, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    tokenizer.MatchesAny(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    // A skip that stops at the closing brace has reached the end of this body.
                    if (tokenizer.CurrentToken().Kind == TokenType.RigthCurlyBracket)
                    {
                        return body;
                    }
                }
            }
            finally
            {
                // Runs after every declaration, whether it succeeded or failed. The next property
                // name is then read with the same grammar, margin symbols and comment setting as
                // at the start of the body, whatever the value parse or error skip left in place.
                CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.Properties);
                CssGrammar.ParseMarginSymbols(tokenizer);
                tokenizer.SetIncludeComments(false);
            }
        }

        // Reached only when the tokenizer is exhausted before a closing brace, so a truncated body
        // is returned as far as it was read.
        return body;
    }
    #endregion

    #region
    /// <summary>
    /// Allow-list of property kinds accepted inside page and margin-box bodies. Listed kinds such
    /// as Color or Size return at once. Any other kind throws UnexpectedTokenException carrying the
    /// declaration's token, which ParseBody catches and skips.
    /// </summary>
    private static void EnsureSupported(PropertyType type, Token token)
    {
        switch (type)
        {
            case PropertyType.Background:
            case PropertyType.BackgroundAttachment:
            case PropertyType.BackgroundColor:
            case PropertyType.BackgroundImage:
            case PropertyType.BackgroundPosition:
            case PropertyType.BackgroundRepeat:
            case PropertyType.Bleed:
            case PropertyType.Border:
            case PropertyType.BorderBottom:
            case PropertyType.BorderBottomColor:
            case PropertyType.BorderBottomStyle:
            case PropertyType.BorderBottomWidth:
            case PropertyType.BorderColor:
            case PropertyType.BorderLeft:
            case PropertyType.BorderLeftColor:
            case PropertyType.BorderLeftStyle:
            case PropertyType.BorderLeftWidth:
            case PropertyType.BorderRight:
            case PropertyType.BorderRightColor:
            case PropertyType.BorderRightStyle:
            case PropertyType.BorderRightWidth:
            case PropertyType.BorderStyle:
            case PropertyType.BorderTop:
            case PropertyType.BorderTopColor:
            case PropertyType.BorderTopStyle:
            case PropertyType.BorderTopWidth:
            case PropertyType.BorderWidth:
            case PropertyType.Color:
            case PropertyType.Content:
            case PropertyType.CounterIncrement:
            case PropertyType.CounterReset:
            case PropertyType.Direction:
            case PropertyType.Fit:
            case PropertyType.FitPosition:
            case PropertyType.Font:
            case PropertyType.FontFamily:
            case PropertyType.FontSize:
            case PropertyType.FontStyle:
            case PropertyType.FontVariant:
            case PropertyType.FontWeight:
            case PropertyType.Height:
            case PropertyType.LetterSpacing:
            case PropertyType.LineHeight:
            case PropertyType.Margin:
            case PropertyType.MarginBottom:
            case PropertyType.MarginLeft:
            case PropertyType.MarginRight:
            case PropertyType.MarginTop:
            case PropertyType.Marks:
            case PropertyType.MaxHeight:
            case PropertyType.MaxWidth:
            case PropertyType.MinHeight:
            case PropertyType.MinWidth:
            case PropertyType.Outline:
            case PropertyType.OutlineColor:
            case PropertyType.OutlineOffset:
            case PropertyType.OutlineStyle:
            case PropertyType.OutlineWidth:
            case PropertyType.Overflow:
            case PropertyType.Padding:
            case PropertyType.PaddingBottom:
            case PropertyType.PaddingLeft:
            case PropertyType.PaddingRight:
            case PropertyType.PaddingTop:
            case PropertyType.Quotes:
            case PropertyType.Size:
            case PropertyType.TextAlign:
            case PropertyType.TextDecoration:
            case PropertyType.TextIndent:
            case PropertyType.TextTransform:
            case PropertyType.UnicodeBidi:
            case PropertyType.VerticalAlign:
            case PropertyType.Visibility:
            case PropertyType.WhiteSpace:
            case PropertyType.Width:
            case PropertyType.WordSpacing:
            case PropertyType.ZIndex:
                return;
            default:
                throw new UnexpectedTokenException(token);
        }
    }
    #endregion

    #region
    /// <summary>
    /// Result of one body: property values in order of appearance and any margin-box rules found.
    /// For a margin-box body the caller reads only Declarations.
    /// </summary>
    private class PageBody
    {
        private List<CssProperty> m_declarations;
        private List<MarginBoxContext> m_marginBoxes;

        public PageBody()
        {
            this.m_declarations = new List<CssProperty>();
            this.m_marginBoxes = new List<MarginBoxContext>();
        }

        public List<CssProperty> Declarations
        {
            get
            {
                return m_declarations;
            }
        }

        public List<MarginBoxContext> MarginBoxes
        {
            get
            {
                return m_marginBoxes;
            }
        }
    }
    #endregion
}
