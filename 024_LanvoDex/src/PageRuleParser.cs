/*
 * Parses an @page rule from a token stream into a PageDirective. Read folds the pseudo-page tokens
 * of the prelude into one selector until the opening brace, then hands the block to ReadBlock.
 * ReadBlock collects declarations and margin-box blocks into a BlockMarket, calling itself for
 * each margin box, and on a bad declaration records an error in the parent and skips ahead instead
 * of stopping. SemanticContext is called before the block's first token and after every
 * declaration, and Read copies the BlockMarket's two lists into the directive.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class PageRuleParser
{
    /// <summary>
    /// Receives recoverable declaration errors and is handed to every declaration created.
    /// </summary>
    private CssParent parent;

    public PageRuleParser(CssParent parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// The loop stops at the first '{' or when the stream runs out; any token other than the three
    /// pseudo-page types or '{' throws CssParseException.
    /// </summary>
    public DirectiveBase Read(TokenStream tokenizer)
    {
        SemanticContext.ReadRules(tokenizer, SemanticContext.Use.PageRules);
        // Starts from an empty selector, and each pseudo-page is combined onto it, so ':first
        // :left' yields CombinedCondition(CombinedCondition(empty, :first), :left).
        SelectorBase selector = SelectorBase.Create(TokenReader.Empty);
        // Stays null if the stream ends before a '{'; the directive then gets one item with the
        // selector and no declarations or margin boxes.
        BlockMarket blockMarket = null;
        bool elementProcessed = false;
        while (!elementProcessed && tokenizer.MoveNext(true))
        {
            TokenReader lt = tokenizer.Peek();
            switch (lt.Type)
            {
                case TokenType.LeftCurlyBracket:
                    blockMarket = ReadBlock(tokenizer);
                    elementProcessed = true;
                    break;
                case TokenType.PageRuleFirst:
                case TokenType.PageRuleLeft:
                case TokenType.PageRuleRight:
                    selector = new CombinedCondition(selector, SelectorBase.FromPseudoPage(lt));
                    break;
                default:
                    throw new CssParseException(lt);
            }
        }
        // One item carries the page's own declarations, while margin boxes go separately into
        // Rules.
        PageDirective result = new PageDirective();
        ItemType item = new ItemType(selector);
        if (blockMarket != null)
        {
            item.Element.AddRange(blockMarket.Declarations);
        }
        result.Items.Add(item);
        if (blockMarket != null)
        {
            result.Rules.AddRange(blockMarket.UsedMarginBoxes);
        }
        return result;
    }

    private BlockMarket ReadBlock(TokenStream tokenizer)
    {
        // Same setup as the finally block below, done here so the first token of the block is read
        // under it too.
        SemanticContext.ReadRules(tokenizer, SemanticContext.Use.Properties);
        SemanticContext.ReadMarginBoxes(tokenizer);
        tokenizer.SkipWhiteSpace(false);
        // ReadBlock starts with the current token on '{'; it returns at its own '}', so a nested
        // call for a margin box hands control back to the outer loop after that box.
        BlockMarket result = new BlockMarket();
        while (tokenizer.MoveNext(true))
        {
            TokenType type = tokenizer.Peek().Type;
            if (type == TokenType.RigthCurlyBracket)
            {
                return result;
            }
            // Comments, HTML comment delimiters and stray semicolons between declarations are
            // passed over.
            if (type == TokenType.Comment
                || type == TokenType.BadComment
                || type == TokenType.Cdo
                || type == TokenType.Cdc
                || type == TokenType.Semicolon)
            {
                continue;
            }
            // A margin box is parsed to a MarginBox value, and the next token must be '{' before
            // the inner block is read; the inner declarations become one item with an empty
            // selector.
            if (TokenTestHandler.TokenTypePrefixIsMarginBox(tokenizer.Peek()))
            {
                MarginBox marginBox = EnumParser.Get<MarginBox>().Parse(tokenizer.Peek());
                SemanticContext.AppendTokens(tokenizer, new TokenType[] { TokenType.LeftCurlyBracket });
                tokenizer.MoveNext(true);
                TokenTestHandler.CheckTokenType(tokenizer.Peek(), TokenType.LeftCurlyBracket);
                BlockMarket inner = ReadBlock(tokenizer);
                MarginRuleSet ruleSet = new MarginRuleSet();
                ItemType item = new ItemType(SelectorBase.Create(TokenReader.Empty));
                item.Element.AddRange(inner.Declarations);
                ruleSet.Add(item);
                MarginBoxEntry entry = new MarginBoxEntry(marginBox, ruleSet);
                result.UsedMarginBoxes.Add(entry);
                continue;
            }
            string name = tokenizer.Peek().Text;
            Vendor vendor;
            // TryStripVendorPrefix rewrites name, so the lookup below uses the name it returns.
            VendorPrefixFilter.TryStripVendorPrefix(name, out vendor, out name);
            PropertyDefinition definition = PropertyDefinition.Find(name);
            // An unknown property throws before the try, so neither the recovery catch nor the
            // finally applies and the exception leaves ReadBlock.
            if (definition == null)
            {
                throw new CssParseException(tokenizer.Peek());
            }
            try
            {
                try
                {
                    // Properties not allowed here throw, and that error is caught below and
                    // recovered from like any other bad declaration.
                    CheckProperty(definition.Type, tokenizer.Peek());
                    SemanticContext.ResolveCachedRules(tokenizer, definition);
                    result.Declarations.Add(definition.CreateDeclaration(tokenizer.Peek(), DeclarationParser.ParseValues(tokenizer), parent));
                    // After ParseValues the current token is checked; a '}' ends the block at
                    // once.
                    if (tokenizer.Peek().Type == TokenType.RigthCurlyBracket)
                    {
                        return result;
                    }
                }
                catch (CssParseException ex)
                {
                    // StyleBuilder.Rethrow runs first; only if it returns is the error recorded
                    // and the parser moved on.
                    StyleBuilder.Rethrow(ex);
                    parent.Errors.Add(new ParseError(ex.Target));
                    SemanticContext.ExpectTokens(tokenizer, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    // Resynchronises at the next ';' or '}'; a '}' closes the block, while a ';'
                    // lets the loop go on to the next declaration.
                    tokenizer.SkipTo(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                    if (tokenizer.Peek().Type == TokenType.RigthCurlyBracket)
                    {
                        return result;
                    }
                }
            }
            finally
            {
                // Runs after every declaration, good or bad, and also on the returns above, so the
                // next token is always read after this setup and with whitespace skipped.
                SemanticContext.ReadRules(tokenizer, SemanticContext.Use.Properties);
                SemanticContext.ReadMarginBoxes(tokenizer);
                tokenizer.SkipWhiteSpace(false);
            }
        }
        // Reached only when the stream ends without a closing '}'; whatever was gathered is
        // returned.
        return result;
    }

    /// <summary>
    /// Whitelist of property types accepted in page and margin-box blocks: each listed case
    /// returns, and any other type throws CssParseException carrying the property's token, which
    /// ReadBlock catches and records.
    /// </summary>
    private static void CheckProperty(PropertyType pr, TokenReader token)
    {
        switch (pr)
        {
            case PropertyType.Size:
            case PropertyType.Marks:
            case PropertyType.Quotes:
            case PropertyType.Bleed:
            case PropertyType.Content:
            case PropertyType.CounterIncrement:
            case PropertyType.CounterReset:
            case PropertyType.Fit:
            case PropertyType.FitPosition:

            #region Font
            case PropertyType.FontFamily:
            case PropertyType.FontSize:
            case PropertyType.Font:
            case PropertyType.FontStyle:
            case PropertyType.FontVariant:
            case PropertyType.FontWeight:
            #endregion

            #region Main text
            case PropertyType.Color:
            case PropertyType.Direction:
            case PropertyType.LetterSpacing:
            case PropertyType.LineHeight:
            case PropertyType.TextAlign:
            case PropertyType.TextDecoration:
            case PropertyType.TextIndent:
            case PropertyType.TextTransform:
            case PropertyType.UnicodeBidi:
            case PropertyType.VerticalAlign:
            case PropertyType.WordSpacing:
            #endregion
            case PropertyType.Visibility:
            case PropertyType.ZIndex:

            #region Main text(default style)
            case PropertyType.Width:
            case PropertyType.Height:
            case PropertyType.WhiteSpace:
            #endregion

            #region Border fill and clipping
            case PropertyType.Background:
            case PropertyType.BackgroundAttachment:
            case PropertyType.BackgroundColor:
            case PropertyType.BackgroundImage:
            case PropertyType.BackgroundPosition:
            case PropertyType.BackgroundRepeat:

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
            #endregion

            case PropertyType.Margin:
            case PropertyType.MarginBottom:
            case PropertyType.MarginLeft:
            case PropertyType.MarginRight:
            case PropertyType.MarginTop:

            case PropertyType.MaxHeight:
            case PropertyType.MaxWidth:
            case PropertyType.MinHeight:
            case PropertyType.MinWidth:
            #region Dynamic outline
            case PropertyType.Outline:
            case PropertyType.OutlineColor:
            case PropertyType.OutlineOffset:
            case PropertyType.OutlineStyle:
            case PropertyType.OutlineWidth:
            #endregion
            #region Basic box model
            case PropertyType.Overflow:
            #endregion

            case PropertyType.Padding:
            case PropertyType.PaddingBottom:
            case PropertyType.PaddingLeft:
            case PropertyType.PaddingRight:
            case PropertyType.PaddingTop:
                return;
            default:
                throw new CssParseException(token);
        }
    }

    /// <summary>
    /// Result of one ReadBlock call: declarations in source order plus the margin boxes found at
    /// that level, both lists created empty so callers can AddRange them without null checks.
    /// </summary>
    private class BlockMarket
    {
        private List<Declaration> declarations;
        private List<MarginBoxEntry> usedMarginBoxes;
        public BlockMarket()
        {
            declarations = new List<Declaration>();
            usedMarginBoxes = new List<MarginBoxEntry>();
        }
        public List<Declaration> Declarations { get { return declarations; } }
        public List<MarginBoxEntry> UsedMarginBoxes { get { return usedMarginBoxes; } }
    }
}
