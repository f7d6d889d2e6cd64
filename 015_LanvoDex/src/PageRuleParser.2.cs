/*
 * Parses a CSS page rule from a TokenReader into a MediaRule2. ParsePageRule folds the page-side
 * tokens before the opening brace into a selector, then ParseDeclarationBlock reads the block,
 * calling itself for each nested margin box. The page's properties go into one Declaration and
 * each margin box becomes a MarginBoxEntry in Rules(). A declaration that fails is logged as a
 * ParseError and skipped, unless ResourceStyleResolver.RethrowIfEnabled throws it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageRuleParser
{
    /// <summary>
    /// Receives each ParseError and is passed to every property's Resolve call.
    /// </summary>
    private DocumentModel document;
    public PageRuleParser(DocumentModel log) { this.document = log; }

    /// <summary>
    /// Reads tokens up to a left curly bracket; each first, left or right page token wraps the
    /// current selector and that token's filter in another spr1339, so two such tokens give two
    /// nested layers. Any other token before the brace throws CssUnexpectedTokenException.
    /// </summary>
    public CssRule ParsePageRule(TokenReader parser)
    {
        CssGrammar.ParseByUse(parser, CssGrammar.Use.PageRules);
        // Built from an empty token, so a rule with no page-side tokens still gets a selector.
        ActionFilterBase selector = ActionFilterBase.ihq(CssToken.CreateEmpty());
        PageRuleParser.DeclarationBlock block = null;
        var blockRead = false;
        // If akfk finds no further token before a brace, block stays null and the rule is returned
        // with no properties.
        while (!blockRead && parser.akfk(true))
        {
            var token = parser.__ne7f6c011776e8db7cd330b54();
            var type = token.Type();
            if (type == TokenType.LeftCurlyBracket)
            {
                block = this.ParseDeclarationBlock(parser);
                blockRead = true;
                continue;
            }
            switch (type)
            {
                case TokenType.PageRuleFirst:
                case TokenType.PageRuleLeft:
                case TokenType.PageRuleRight:
                    selector = new spr1339(selector, ActionFilterBase.__n7902699be42c8a8e46fbbb45(token));
                    break;
                default:
                    throw new CssUnexpectedTokenException(token);
            }
        }

        var styleSheet = new MediaRule2();
        var styleDeclartion = new Declaration(selector);
        if (block != null)
        {
            styleDeclartion.ksz().__n6b86b273ff34fce19d6b804e(block.Declarations());
        }
        styleSheet.aajy().Add(styleDeclartion);
        if (block != null)
        {
            styleSheet.Rules().AddRange(block.MarginRules());
        }
        return styleSheet;
    }

    /// <summary>
    /// Expects the reader just past a left curly bracket and returns at the matching right curly
    /// bracket, or at end of input with whatever was collected. Margin boxes recurse, so each
    /// nested block consumes its own closing bracket first.
    /// </summary>
    private DeclarationBlock ParseDeclarationBlock(TokenReader parser)
    {
        // These three steps are repeated in the finally block after every property, so each
        // property name is read under the same settings as the first.
        CssGrammar.ParseByUse(parser, CssGrammar.Use.Properties);
        CssGrammar.ParseMarginBoxes(parser);
        parser.akfj(false);
        var block = new DeclarationBlock();
        while (parser.akfk(true))
        {
            switch (parser.__ne7f6c011776e8db7cd330b54().Type())
            {
                case TokenType.RigthCurlyBracket:
                    return block;

                case TokenType.Comment:
                case TokenType.BadComment:
                case TokenType.Cdo:
                case TokenType.Cdc:
                case TokenType.Semicolon:
                    continue;
            }

            // A margin-box keyword: its name is resolved to a MarginBox, a left curly bracket must
            // follow, and the inner block is parsed recursively. Its declarations go into a
            // Declaration with an empty-token selector inside a fresh RuleCollection stored with
            // the MarginBox.
            if (BoxSideSplitter.ukt(parser.__ne7f6c011776e8db7cd330b54()))
            {
                MarginBox mPageSelector = CssValueRegistry.umv<MarginBox>().__n6b86b273ff34fce19d6b804e(parser.__ne7f6c011776e8db7cd330b54());
                CssGrammar.ExpectSequence(parser, new[] { TokenType.LeftCurlyBracket });
                parser.akfk(true);
                BoxSideSplitter.uks(parser.__ne7f6c011776e8db7cd330b54(), TokenType.LeftCurlyBracket);

                var margins = this.ParseDeclarationBlock(parser);

                var rules = new RuleCollection();
                var selector = new Declaration(ActionFilterBase.ihq(CssToken.CreateEmpty()));
                selector.ksz().__n6b86b273ff34fce19d6b804e(margins.Declarations());
                rules.Add(selector);
                block.MarginRules().Add(new MarginBoxEntry(mPageSelector, rules));
                continue;
            }

            // Any other token is taken as a property name; ybr writes back a Vendor and a name
            // that replaces the original before the definition lookup.
            var ruleName = parser.__ne7f6c011776e8db7cd330b54().Value();
            Vendor vendor;
            spr5882.ybr(ruleName, out vendor, out ruleName);
            var mType = CssPropertyDefinition.__ne7f6c011776e8db7cd330b54(ruleName);
            // An unknown name throws outside the try below, so it is not logged here and
            // propagates out through ParsePageRule.
            if (mType == null)
            {
                throw new CssUnexpectedTokenException(parser.__ne7f6c011776e8db7cd330b54());
            }

            try
            {
                // Property types outside the EnsurePropertySupported list throw here and are
                // handled by the catch like a bad value.
                EnsurePropertySupported(mType.PropertyType(), parser.__ne7f6c011776e8db7cd330b54());
                CssGrammar.ParseCachedTokens(parser, mType);
                // After the value list, a right curly bracket as current token means the last
                // declaration had no trailing semicolon, so the block ends here; the finally block
                // still runs first.
                block.Declarations().Add(mType.Resolve(parser.__ne7f6c011776e8db7cd330b54(), DeclarationParser.ParseValueList(parser), this.document));
                if (parser.__ne7f6c011776e8db7cd330b54().Type() == TokenType.RigthCurlyBracket)
                {
                    return block;
                }
            }
            catch (CssUnexpectedTokenException ex)
            {
                // Unless rethrown, the failure becomes a ParseError carrying the failing token and
                // the reader skips to the next semicolon or right curly bracket, so one bad
                // declaration does not stop the block.
                ResourceStyleResolver.RethrowIfEnabled(ex);
                this.document.Config().yba(new ParseError(ex.Token()));
                CssGrammar.ExpectAndReset(parser, new[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                parser.akfj(new[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
            }
            finally
            {
                // Runs after success, after a caught error and before the early return above.
                CssGrammar.ParseByUse(parser, CssGrammar.Use.Properties);
                CssGrammar.ParseMarginBoxes(parser);
                parser.akfj(false);
            }
        }
        return block;
    }

    /// <summary>
    /// Accepts only the listed property types; for example Color returns normally, while any type
    /// missing from the list throws with the given token so the caller logs it and skips the
    /// declaration.
    /// </summary>
    private static void EnsurePropertySupported(PropertyType property, CssToken UICurToken)
    {
        switch (property)
        {
            case PropertyType.Size:
            case PropertyType.TextAlign:
            case PropertyType.Direction:
            case PropertyType.TextIndent:
            case PropertyType.Color:
            case PropertyType.Height:
            case PropertyType.MinWidth:
            case PropertyType.Fit:
            case PropertyType.FitPosition:
            case PropertyType.Padding:
            case PropertyType.OutlineOffset:
            case PropertyType.Content:
            case PropertyType.FontFamily:
            case PropertyType.FontSize:
            case PropertyType.Font:
            case PropertyType.FontStyle:
            case PropertyType.FontVariant:
            case PropertyType.TextDecoration:
            case PropertyType.TextTransform:
            case PropertyType.LetterSpacing:
            case PropertyType.LineHeight:
            case PropertyType.FontWeight:
            case PropertyType.Quotes:
            case PropertyType.UnicodeBidi:
            case PropertyType.WhiteSpace:
            case PropertyType.VerticalAlign:
            case PropertyType.WordSpacing:
            case PropertyType.Visibility:
            case PropertyType.CounterIncrement:
            case PropertyType.CounterReset:
            case PropertyType.ZIndex:
            case PropertyType.Background:
            case PropertyType.BackgroundColor:
            case PropertyType.BackgroundImage:
            case PropertyType.BackgroundAttachment:
            case PropertyType.BackgroundPosition:
            case PropertyType.BackgroundRepeat:
            case PropertyType.Border:
            case PropertyType.BorderBottomColor:
            case PropertyType.BorderBottomStyle:
            case PropertyType.BorderBottomWidth:
            case PropertyType.BorderLeftColor:
            case PropertyType.BorderLeftStyle:
            case PropertyType.BorderLeftWidth:
            case PropertyType.BorderRightColor:
            case PropertyType.BorderRightStyle:
            case PropertyType.BorderRightWidth:
            case PropertyType.BorderTopColor:
            case PropertyType.BorderTopStyle:
            case PropertyType.BorderTopWidth:
            case PropertyType.BorderColor:
            case PropertyType.BorderStyle:
            case PropertyType.BorderWidth:
            case PropertyType.Margin:
            case PropertyType.MarginBottom:
            case PropertyType.MarginLeft:
            case PropertyType.MarginRight:
            case PropertyType.MarginTop:
            case PropertyType.PaddingBottom:
            case PropertyType.PaddingLeft:
            case PropertyType.PaddingRight:
            case PropertyType.PaddingTop:
            case PropertyType.BorderBottom:
            case PropertyType.BorderLeft:
            case PropertyType.BorderRight:
            case PropertyType.BorderTop:
            case PropertyType.Bleed:
            case PropertyType.Marks:
            case PropertyType.MaxHeight:
            case PropertyType.MaxWidth:
            case PropertyType.MinHeight:
            case PropertyType.Outline:
            case PropertyType.OutlineColor:
            case PropertyType.OutlineStyle:
            case PropertyType.OutlineWidth:
            case PropertyType.Overflow:
            case PropertyType.Width:
                return;
            default:
                throw new CssUnexpectedTokenException(UICurToken);
        }
    }

    /// <summary>
    /// Collects one brace block's results; both lists start empty and are handed out by reference,
    /// so callers add to them directly.
    /// </summary>
    private class DeclarationBlock
    {
        private List<CssPropertyBase> declarations;
        private List<MarginBoxEntry> marginRules;
        public DeclarationBlock()
        {
            this.declarations = new List<CssPropertyBase>();
            this.marginRules = new List<MarginBoxEntry>();
        }
        public List<CssPropertyBase> Declarations() { return declarations; }
        public List<MarginBoxEntry> MarginRules() { return marginRules; }
    }
}
