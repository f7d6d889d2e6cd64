/*
 * Parses a list of CSS terms into up to four decoration sub-values and supplies the matching
 * defaults. ParseValues sorts each term by its token type into colour, line, style-keyword and
 * skip-keyword groups. It rejects any other type with a CssParseException and appends one value
 * per non-empty group to the list it was given. CreateDefaultValues builds the same four value
 * types, and CreateInstance hands the base class a blank object of this type.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : CssListPropertyBase
{
    internal BackgroundProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.Background, valueToken, unknownTokens) { }

    private BackgroundProperty() { }

    override protected DeclarationList ParseValues(IList<CssTerm> values, DeclarationList unknownTokens)
    {
        IList<CssTerm> colorTokens = null, styleTokens = null, lineTokens = null, skipTokens = null;
        int i = 0;
        CssTerm tmp = null;
        TokenType type;

        // An empty term list is rejected before any grouping starts.
        if (values.Count == 0)
        {
            throw new CssParseException(jea());
        }

        colorTokens = new List<CssTerm>();
        lineTokens = new List<CssTerm>();
        styleTokens = new List<CssTerm>();
        skipTokens = new List<CssTerm>();

        for (i = 0; i < values.Count; i++)
        {
            tmp = values[i];
            type = tmp.yqj();

            // The checks run in this order and the first match wins, so each term lands in exactly
            // one group, and every group keeps its terms in input order.
            if (type == TokenType.Ident || type == TokenType.Hexcolor || type == TokenType.Color)
            {
                colorTokens.Add(tmp);
                continue;
            }
            if (type == TokenType.KeywordNone || type == TokenType.KeywordUnderline || type == TokenType.KeywordOverline || type == TokenType.KeywordLineThrough || type == TokenType.KeywordBlink)
            {
                lineTokens.Add(tmp);
                continue;
            }
            if (type == TokenType.KeywordWavy || type == TokenType.KeywordDotted || type == TokenType.KeywordDashed || type == TokenType.KeywordSolid || type == TokenType.KeywordDouble)
            {
                styleTokens.Add(tmp);
                continue;
            }
            if (type == TokenType.KeywordObjects || type == TokenType.KeywordSpaces || type == TokenType.KeywordInk || type == TokenType.KeywordEdges)
            {
                skipTokens.Add(tmp);
                continue;
            }

            // Any term outside the four groups ends parsing at once, before anything has been
            // added to the caller's list.
            throw new CssParseException(tmp);
        }

        // Groups are appended to the caller's list in a fixed order and empty ones are skipped;
        // for example, Ident, KeywordUnderline and KeywordWavy terms yield a colour entry, a line
        // entry and a thickness entry.
        if (colorTokens.Count != 0)
        {
            unknownTokens.Add(new TextDecorationColorProperty(jea(), colorTokens));
        }
        if (lineTokens.Count != 0)
        {
            unknownTokens.Add(new TextDecorationLineValue(jea(), lineTokens));
        }
        if (styleTokens.Count != 0)
        {
            unknownTokens.Add(new TextDecorationThicknessValue(jea(), styleTokens));
        }
        if (skipTokens.Count != 0)
        {
            unknownTokens.Add(new TextDecorationStyleValue(jea(), skipTokens));
        }

        return unknownTokens;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList unknownTokens = new DeclarationList();
        unknownTokens.Add(TextDecorationColorProperty.CreateBlack);
        unknownTokens.Add(TextDecorationLineValue.amyn());
        unknownTokens.Add(TextDecorationThicknessValue.albg());
        unknownTokens.Add(TextDecorationStyleValue.amym());
        return unknownTokens;
    }

    override protected CssPropertyGeneric<CssPropertyValue> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
