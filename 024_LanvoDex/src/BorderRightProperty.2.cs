/*
 * Parses the border-right shorthand by splitting its terms into parts and sorting each part into a
 * width, style or color declaration according to the type of the part's first token. A first token
 * of any other type stops parsing with a CssParseException. CreateDefaultValues supplies one
 * initial width, color and style entry.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using System;
internal class BorderRightProperty : CssMultiPartProperty
{
    internal BorderRightProperty(CssTerm _Inherit, IList<CssTerm> _Initial) : base(PropertyType.BorderRight, _Inherit, _Initial) { }
    private BorderRightProperty() { }
    /// <summary>
    /// Appends to the passed-in parsedValue in the order the parts appear and returns that same
    /// list; parts are not checked for duplicates, so "thin thick" adds two width entries.
    /// </summary>
    protected override DeclarationList ParseValues(IList<CssTerm> value, DeclarationList parsedValue)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType v_5;
        foreach (IList<CssTerm> part in CssTermSplitter.Split(value))
        {
            // Only the first token decides the category; the remaining tokens of the part are
            // handed unchanged to the chosen declaration.
            CssTerm token = part[0];
            v_5 = token.GetTokenType();
            switch (v_5)
            {
                // Width keywords and every length unit listed here go to the width declaration, so
                // a part such as 2px becomes a BorderRightWidthValue.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                    parsedValue.Add(new BorderRightWidthValue(this.GetInherit(), part));
                    continue;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
                    parsedValue.Add(new BorderRightStyleProperty(this.GetInherit(), part));
                    continue;
                // Any identifier, not only a color name, lands here, because style keywords have
                // their own token types and are matched by the cases above.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                    parsedValue.Add(new BorderRightColorValue(this.GetInherit(), part));
                    continue;
            }

            // Reached only when no case matched, since every matching case ends with continue; the
            // exception carries the offending token.
            throw new CssParseException(token);
        }

        return parsedValue;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList values = new DeclarationList();
        values.Add(BorderRightWidthValue.CreateInitial());
        values.Add(BorderRightColorValue.CreateInitial());
        values.Add(BorderRightStyleProperty.CreateInitial());
        return values;
    }

    protected override CssPropertyBase<AnimationValue> CreateEmpty()
    {
        return new BorderRightProperty();
    }

}
