/*
 * Turns the tokens of a page at-rule into a PageRule. It reads pseudo-page selectors up to the
 * opening brace. Then ParseDeclarations gathers the block's declarations and margin-box rules,
 * recursing once for each margin-box block. A failing declaration is written to the shared
 * contentStream as a ParseError and skipped, but an unknown property name or an unexpected token
 * before the brace is thrown to the caller. Every declaration and error in one rule goes through
 * the same ContentStream given to the constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageRuleParser
{
    /// <summary>
    /// Passed into every property parse and given a ParseError for each declaration that fails.
    /// </summary>
    private ContentStream contentStream;

    public PageRuleParser(ContentStream stream)
    {
        this.contentStream = stream;
    }

    /// <summary>
    /// The selector starts from Selector.ikk(CssToken.wjy()) and is wrapped once per first, left or
    /// right token. If the tokens run out before a left brace, content stays null and the rule gets
    /// only its selector, with no declarations or margin boxes.
    /// </summary>
    public ContentItem ParsePageRule(TokenStream tokens)
    {
        ParserUtil.afpy(tokens, ParserUtil.Use.PageRules);
        Selector selector = Selector.ikk(CssToken.wjy());
        PageRuleContent content = null;
        bool blockRead = false;
        // blockRead stops the loop after the first brace block, so anything after that block is
        // left in the stream.
        while (!blockRead && tokens.akjl(true))
        {
            CssToken token = tokens.__ne7f6c011776e8db7cd330b54();
            TokenType type = token.wjw();
            if (type == TokenType.LeftCurlyBracket)
            {
                content = this.ParseDeclarations(tokens);
                blockRead = true;
            }
            else if (type == TokenType.PageRuleFirst || type == TokenType.PageRuleLeft || type == TokenType.PageRuleRight)
            {
                // Each pseudo token wraps the selector built so far. For example, first followed
                // by left gives PseudoSelector(PseudoSelector(base, first), left).
                selector = new PseudoSelector(selector, Selector.__n7902699be42c8a8e46fbbb45(token));
            }
            else
            {
                // Any other token before the brace aborts the whole rule; nothing here catches it.
                throw new CssParseException(token);
            }
        }
        PageRule rule = new PageRule();
        StyleRule styleRule = new StyleRule(selector);
        if (content != null)
        {
            styleRule.kys().__n6b86b273ff34fce19d6b804e(content.Declarations());
        }
        rule.aaok().__n4e07408562bedb8b60ce05c1(styleRule);
        if (content != null)
        {
            rule.aaoo().AddRange(content.MarginBoxes());
        }
        return rule;
    }

    /// <summary>
    /// Called with the stream positioned at a left brace. It returns at the matching right brace,
    /// either through the break or straight after a declaration that ended on it. Margin-box blocks
    /// are parsed by calling this method again.
    /// </summary>
    private PageRuleContent ParseDeclarations(TokenStream tokens)
    {
        ParserUtil.afpy(tokens, ParserUtil.Use.Properties);
        ParserUtil.afpy(tokens);
        tokens.akjk(false);
        PageRuleContent content = new PageRuleContent();
        while (tokens.akjl(true))
        {
            // A right brace closes this block. Comments, CDO/CDC markers and stray semicolons are
            // skipped without effect.
            if (TokenType.RigthCurlyBracket == tokens.__ne7f6c011776e8db7cd330b54().wjw())
            {
                break;
            }
            if (TokenType.Comment == tokens.__ne7f6c011776e8db7cd330b54().wjw()
                || TokenType.BadComment == tokens.__ne7f6c011776e8db7cd330b54().wjw()
                || TokenType.Cdo == tokens.__ne7f6c011776e8db7cd330b54().wjw()
                || TokenType.Cdc == tokens.__ne7f6c011776e8db7cd330b54().wjw()
                || TokenType.Semicolon == tokens.__ne7f6c011776e8db7cd330b54().wjw())
            {
                continue;
            }
            // A margin-box token must be followed by a left brace (upe checks this). The nested
            // block's declarations then go into a StyleRule with the empty-token selector, wrapped
            // in ContentSettings. Only those declarations, not the nested block's margin boxes,
            // reach the MarginBoxRule.
            if (TokenValidator.upf(tokens.__ne7f6c011776e8db7cd330b54()))
            {
                MarginBox marginBox = TypeResolver.urf<MarginBox>().__n6b86b273ff34fce19d6b804e(tokens.__ne7f6c011776e8db7cd330b54());
                ParserUtil.afpy(tokens, new TokenType[] { TokenType.LeftCurlyBracket });
                tokens.akjl(true);
                TokenValidator.upe(tokens.__ne7f6c011776e8db7cd330b54(), TokenType.LeftCurlyBracket);
                PageRuleContent boxContent = this.ParseDeclarations(tokens);
                ContentSettings settings = new ContentSettings();
                StyleRule boxRule = new StyleRule(Selector.ikk(CssToken.wjy()));
                boxRule.kys().__n6b86b273ff34fce19d6b804e(boxContent.Declarations());
                settings.__n4e07408562bedb8b60ce05c1(boxRule);
                MarginBoxRule marginBoxRule = new MarginBoxRule(marginBox, settings);
                content.MarginBoxes().Add(marginBoxRule);
                continue;
            }
            // The name is replaced by the second out value of ygc before the descriptor lookup.
            string name = tokens.__ne7f6c011776e8db7cd330b54().wjt();
            Vendor vendor;
            ShorthandSplitter.ygc(name, out vendor, out name);
            PropertyDescriptor property = PropertyDescriptor.__ne7f6c011776e8db7cd330b54(name);
            // This throw is outside the try below, so an unknown property is not recovered. It
            // ends ParseDeclarations and, through it, ParsePageRule.
            if (property == null)
            {
                throw new CssParseException(tokens.__ne7f6c011776e8db7cd330b54());
            }
            try
            {
                // CheckPageProperty throws for a property type not allowed in a page context,
                // which the catch turns into a reported and skipped declaration.
                CheckPageProperty(property.sus(), tokens.__ne7f6c011776e8db7cd330b54());
                ParserUtil.afpy(tokens, property);
                content.Declarations().Add(property.__ne7f6c011776e8db7cd330b54(tokens.__ne7f6c011776e8db7cd330b54(), TokenPosition.akkc(tokens), this.contentStream));
                // Returning here still runs the finally block before the content leaves the
                // method.
                if (TokenType.RigthCurlyBracket == tokens.__ne7f6c011776e8db7cd330b54().wjw())
                {
                    return content;
                }
            }
            catch (CssParseException error)
            {
                // Recovery writes the error, records it on contentStream, then skips tokens to the
                // next right brace or semicolon so parsing can go on with the next declaration.
                ContentWriter.rbe(error);
                this.contentStream.akiy().yfl(new ParseError(error.afqe()));
                ParserUtil.afpz(tokens, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                tokens.akjk(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
            }
            finally
            {
                // Runs after every declaration, whether it succeeded, failed or returned. It
                // repeats the three setup calls from the start of the method, so each declaration
                // is read under the same settings.
                ParserUtil.afpy(tokens, ParserUtil.Use.Properties);
                ParserUtil.afpy(tokens);
                tokens.akjk(false);
            }
        }
        return content;
    }

    /// <summary>
    /// Allow-list of property types accepted inside a page rule or margin box. Each listed type
    /// returns at once; any type not listed, with no exception, falls through to the throw. For
    /// example, Color returns, while a type missing from the list raises CssParseException on the
    /// given token.
    /// </summary>
    private static void CheckPageProperty(PropertyType propertyType, CssToken token)
    {
        switch (propertyType)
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
        }
        throw new CssParseException(token);
    }

    /// <summary>
    /// Collects one block's declarations and margin-box rules. Both accessors return the live
    /// lists, so callers add to them directly.
    /// </summary>
    private class PageRuleContent
    {
        private List<Declaration> declarations = new List<Declaration>();

        private List<MarginBoxRule> marginBoxes = new List<MarginBoxRule>();

        public List<Declaration> Declarations()
        {
            return declarations;
        }

        public List<MarginBoxRule> MarginBoxes()
        {
            return marginBoxes;
        }
    }
}
