/*
 * Parses a CSS @page rule from a shared token enumerator into a rule object. ParsePageRule folds
 * the first, left and right page tokens into a compound selector until an opening brace. It then
 * hands the brace's contents to ParseDeclarationBlock, which collects declarations and nested
 * margin-box blocks up to the closing brace and recurses once per margin box. Each property must
 * pass the allow-list in ValidatePageProperty before its value is parsed. A failing declaration is
 * recorded in the report builder and skipped, but only where the failure is thrown inside the try
 * block. The enumerator's parse mode and SkipComments flag are shared state that every step sets
 * again before reading.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageRuleParser
{
    #region 字段
    /// <summary>
    /// Passed into every property value parse; the token of each declaration that fails inside the
    /// try block is recorded through its Fonts member.
    /// </summary>
    private ReportBuilder reportBuilder; 
    #endregion

    #region 构造函数
    public PageRuleParser(ReportBuilder builder)
    {
        reportBuilder = builder;
    } 
    #endregion

    #region 方法

    /// <summary>
    /// The loop reads tokens until the first left curly brace. Each token before the brace must be
    /// a first, left or right page token, and each one wraps the selector built so far. For example
    /// ":first:left" gives CompoundSelector(CompoundSelector(initial, first), left). If the tokens
    /// run out before a brace, block stays null and the rule carries only the selector.
    /// </summary>
    public AtRule ParsePageRule(CssTokenEnumerator tokens)
    {
        ParseModeScope.ajmb(tokens, ParseModeScope.Use.PageRules);
        Selector selector = Selector.jnz(CssTokenReader.zcy());
        DeclarationBlock block = null;
        bool blockRead = false;
        // blockRead stops the loop right after one block, so tokens following its closing brace
        // are left for the caller.
        while (!blockRead && tokens.AdvanceToken(true))
        {
            CssTokenReader token = tokens.apfp();
            TokenType type = token.zcw();
            if (type == TokenType.LeftCurlyBracket)
            {
                block = ParseDeclarationBlock(tokens);
                blockRead = true;
                continue;
            }
            switch (type)
            {
                case TokenType.PageRuleFirst:
                case TokenType.PageRuleLeft:
                case TokenType.PageRuleRight:
                    selector = new CompoundSelector(selector, Selector.__n7902699be42c8a8e46fbbb45(token));
                    break;
                default:
                    // Any other token before the brace ends the whole page rule parse with this
                    // exception, since nothing here catches it.
                    throw new UrlParseException(token);
            }
        }
        RuleBlock rule = new RuleBlock();
        PropertyValue style = new PropertyValue(selector);
        // Both null checks cover a rule with no brace block; the style is still added to the rule
        // with no declarations.
        if (block != null)
        {
            style.mew().__n6b86b273ff34fce19d6b804e(block.Declarations());
        }
        rule.adva().__n4e07408562bedb8b60ce05c1(style);
        if (block != null)
        {
            rule.adve().AddRange(block.MarginBoxes());
        }
        return rule;
    }

    /// <summary>
    /// Expects the enumerator to sit on a left curly brace and returns once it reads the matching
    /// right brace. A nested call consumes its own closing brace, so the outer loop continues after
    /// it. If the tokens end first, the declarations gathered so far are returned.
    /// </summary>
    private DeclarationBlock ParseDeclarationBlock(CssTokenEnumerator tokens)
    {
        ParseModeScope.ajmb(tokens, ParseModeScope.Use.Properties);
        ParseModeScope.ajmb(tokens);
        // Comment tokens are delivered rather than skipped, so the check below must discard them
        // along with CDO, CDC and stray semicolons.
        tokens.SkipComments = false;
        DeclarationBlock block = new DeclarationBlock();
        while (tokens.AdvanceToken(true))
        {
            TokenType type = tokens.apfp().zcw();
            if (type == TokenType.RigthCurlyBracket)
            {
                return block;
            }
            if (type == TokenType.Comment
                || type == TokenType.BadComment
                || type == TokenType.Cdo
                || type == TokenType.Cdc
                || type == TokenType.Semicolon)
            {
                continue;
            }
            // A margin-box name opens a nested block that is parsed recursively. Only the inner
            // block's declarations are put into the new margin rule, under a fresh selector. This
            // branch sits outside the try, so a failure here ends the whole parse instead of
            // skipping one declaration.
            if (CssSelectorHelper.IsBorderSymbol(tokens.apfp()))
            {
                MarginBox marginBox = EnumConverter.xgk<MarginBox>().__n5feceb66ffc86f38d952786c(tokens.apfp());
                ParseModeScope.ajmb(tokens, new TokenType[] { TokenType.LeftCurlyBracket });
                tokens.AdvanceToken(true);
                CssSelectorHelper.Expect(tokens.apfp(), TokenType.LeftCurlyBracket);
                DeclarationBlock innerBlock = ParseDeclarationBlock(tokens);
                OutlineNode rules = new OutlineNode();
                PropertyValue style = new PropertyValue(Selector.jnz(CssTokenReader.zcy()));
                style.mew().__n6b86b273ff34fce19d6b804e(innerBlock.Declarations());
                rules.__n4e07408562bedb8b60ce05c1(style);
                Declaration2 marginRule = new Declaration2(marginBox, rules);
                block.MarginBoxes().Add(marginRule);
                continue;
            }

            // spr2820.abjz overwrites name through its out parameter before the definition lookup,
            // and vendor is not read afterwards.
            string name = tokens.apfp().zct();
            Vendor vendor;
            spr2820.abjz(name, out vendor, out name);
            CssPropertyDefinition definition = CssPropertyDefinition.__ne7f6c011776e8db7cd330b54(name);
            // An unknown property name throws outside the try, so it is not recovered by the skip
            // logic below.
            if (definition == null)
            {
                throw new UrlParseException(tokens.apfp());
            }
            try
            {
                // Validation runs inside the try, so a property not allowed on a page is recorded
                // and skipped like a malformed value.
                ValidatePageProperty(definition.PropertyKind(), tokens.apfp());
                ParseModeScope.ajmb(tokens, definition);
                block.Declarations().Add(definition.ParseValue(tokens.apfp(), DeclarationListParser.apgh(tokens), reportBuilder));
                // A value can end directly at the closing brace when the last declaration has no
                // trailing semicolon, and that token also ends the block.
                if (tokens.apfp().zcw() == TokenType.RigthCurlyBracket)
                {
                    return block;
                }
            }
            catch (UrlParseException ex)
            {
                StyleResolver.Rethrow(ex);
                reportBuilder.Fonts.abji(new TokenNode(ex.GetToken()));
                // Recovery skips to the next semicolon or right curly brace. On a semicolon the
                // loop goes on to the next declaration.
                ParseModeScope.ajmc(tokens, new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                tokens.MoveTo(new TokenType[] { TokenType.RigthCurlyBracket, TokenType.Semicolon });
                // A skip that stops at the closing brace has reached the end of this block.
                if (tokens.apfp().zcw() == TokenType.RigthCurlyBracket)
                {
                    return block;
                }
            }
            finally
            {
                // The value parse switched the enumerator to the property's own mode, so the
                // block-level mode and SkipComments setting are restored after every declaration.
                // This runs on success, on failure and on the early returns alike.
                ParseModeScope.ajmb(tokens, ParseModeScope.Use.Properties);
                ParseModeScope.ajmb(tokens);
                tokens.SkipComments = false;
            }
        }
        return block;
    }

    /// <summary>
    /// Returns normally only for the property kinds listed. Any other kind throws with the
    /// property's token, and the caller's catch turns that into a recorded error and a skip to the
    /// next semicolon or brace.
    /// </summary>
    private static void ValidatePageProperty(PropertyType propertyType, CssTokenReader token)
    {
        switch (propertyType)
        {
            case LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign:
            case LanvoDex.General.Paper.Css.Model.PropertyType.TextIndent:
            case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecoration:
            case LanvoDex.General.Paper.Css.Model.PropertyType.TextTransform:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Color:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FontFamily:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariant:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FontStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FontSize:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Font:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Size:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Direction:
            case LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi:
            case LanvoDex.General.Paper.Css.Model.PropertyType.VerticalAlign:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Visibility:
            case LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing:
            case LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing:
            case LanvoDex.General.Paper.Css.Model.PropertyType.WhiteSpace:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Height:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Width:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MinHeight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MaxHeight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Margin:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft:
            case LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Padding:
            case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop:
            case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom:
            case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft:
            case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Outline:
            case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Overflow:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Background:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Border:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottom:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeft:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRight:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTop:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopStyle:
            case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth:
            case LanvoDex.General.Paper.Css.Model.PropertyType.ZIndex:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Bleed:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Marks:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Quotes:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Content:
            case LanvoDex.General.Paper.Css.Model.PropertyType.CounterIncrement:
            case LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset:
            case LanvoDex.General.Paper.Css.Model.PropertyType.Fit:
            case LanvoDex.General.Paper.Css.Model.PropertyType.FitPosition:
                return;

        }
        throw new UrlParseException(token);
    }

    #endregion

    #region 嵌套类
    /// <summary>
    /// Collects the results of one brace block. Both getters return the live lists, and the parser
    /// adds to them directly.
    /// </summary>
    private class DeclarationBlock
    {
        #region 字段

        private List<CssPropertyBase> declarations;
        private List<Declaration2> marginBoxes;
        #endregion

        public DeclarationBlock()
        {
            declarations = new List<CssPropertyBase>();
            marginBoxes = new List<Declaration2>();
        }
        #region 属性

        public List<CssPropertyBase> Declarations()
        {
            return this.declarations;
        }

        public List<Declaration2> MarginBoxes()
        {
            return this.marginBoxes;
        }

        #endregion
    }
    #endregion
}
