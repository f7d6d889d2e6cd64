/*
 * Expands the border shorthand into per-side width, colour and style values. ParseValues sorts
 * each token by its type and adds four longhand specs, one for each side, all built from that same
 * single token. CreateDefaultValues supplies the twelve longhands used when no value is given.
 * CreateInstance returns an instance made by the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class represents the <code>border</code> property resolver:
/// <pre>
/// border := [ $BorderWidth | $BorderColor | $BorderStyle ]*
/// </pre>
/// </summary>
internal class BorderParser : RuleBlock
{
    /// <summary>
    /// Initialization a new instance of the border property resolver. 
    /// </summary>
    /// <param name="term">The value of the term shorthand represents.</param>
    /// <param name="termList">List of terms shorthand represents.</param>
    internal BorderParser(CssToken term, IList<CssToken> termList) : base(PropertyType.Border, term, termList) { }

    private BorderParser() { }

    protected override ValueList ParseValues(IList<CssToken> terms, ValueList result)
    {
        // Tokens are handled one at a time with no limit on count or order. A repeated kind, as in
        // 1px 2px, adds a second set of four width specs after the first instead of failing. An
        // empty list returns result unchanged.
        foreach (CssToken term in terms)
        {
            TokenType type = term.zcw();
            switch (type)
            {
                case TokenType.Number:
                case TokenType.KeywordMedium:
                case TokenType.KeywordThick:
                case TokenType.KeywordThin:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                    {
                        // Every width-like token, including a bare number and the thin, medium and
                        // thick keywords, is copied to all four sides. For 1px solid red the list
                        // ends with twelve entries: four widths, four styles and four colours,
                        // each group in top, right, bottom, left order.
                        result.Add(new TopWidthSpec(jrx(), new CssToken[] { term }));
                        result.Add(new RightWidthSpec(jrx(), new CssToken[] { term }));
                        result.Add(new BottomWidthSpec(jrx(), new CssToken[] { term }));
                        result.Add(new LeftWidthSpec(jrx(), new CssToken[] { term }));
                        break;
                    }
                case TokenType.Hexcolor:
                // Any identifier token is sent to the colour specs. Whether it names a colour is
                // left to those specs and is not checked here.
                case TokenType.Ident:
                    {
                        result.Add(new TopColorValue(jrx(),new CssToken[]{term}));
                        result.Add(new RightColorValue(jrx(),new CssToken[]{term}));
                        result.Add(new BottomColorValue(jrx(),new CssToken[]{term}));
                        result.Add(new LeftColorValue(jrx(),new CssToken[]{term}));
                        break;
                    }
                case TokenType.KeywordNone:
                case TokenType.KeywordHidden:
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordGroove:
                case TokenType.KeywordRidge:
                case TokenType.KeywordInset:
                case TokenType.KeywordOutset:
                    {
                        result.Add(new TopStyleSpec(jrx(), new CssToken[] { term }));
                        result.Add(new RightStyleSpec(jrx(), new CssToken[] { term }));
                        result.Add(new BottomStyleSpec(jrx(), new CssToken[] { term }));
                        result.Add(new LeftStyleSpec(jrx(), new CssToken[] { term }));
                        break;
                    }
                default:
                    {
                        // The first token of any other type stops parsing, and the exception
                        // carries that token.
                        throw new ParseException2(term);
                    }
            }
        }
        return result;
    }

    protected override ValueList CreateDefaultValues()
    {
        ValueList list = new ValueList();
        // Defaults are grouped as width, colour and style, each in top, bottom, left, right order.
        // This differs from the top, right, bottom, left order in which ParseValues adds them.
        list.Add(TopWidthSpec.DefaultInstance());
        list.Add(BottomWidthSpec.alot());
        list.Add(LeftWidthSpec.apil());
        list.Add(RightWidthSpec.pec());
        
        list.Add(TopColorValue.mhq());
        list.Add(BottomColorValue.afil());
        list.Add(LeftColorValue.CreateDefault());
        list.Add(RightColorValue.CreateDefault());
        
        list.Add(TopStyleSpec.peb());
        list.Add(BottomStyleSpec.CreateDefault());
        list.Add(LeftStyleSpec.alos());
        list.Add(RightStyleSpec.juf());
        
        return list;
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new BorderParser();
    }
}
