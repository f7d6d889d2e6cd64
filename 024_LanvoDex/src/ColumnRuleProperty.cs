/*
 * Expands the column-rule shorthand. Each of up to three tokens is classified on its own by
 * TokenType into a color, a style or a width declaration, so the tokens may come in any order.
 * CreateDefaults supplies a style default, black and an initial width when no value is given.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleProperty : ListPropertyBase
{

    internal ColumnRuleProperty(TokenReader expression, IList<TokenReader> values)
        : base(PropertyType.ColumnRule, expression, values)
    { }

    private ColumnRuleProperty() { }
    
    protected override DeclarationList ParseValues(IList<TokenReader> values, DeclarationList result)
    {
        // Nothing checks for repeats, so "red blue" adds two color declarations, and each token is
        // parsed independently.
        switch (values.Count)
        {
            case 0: throw new CssParseException(Expression);
            case 1: result.Add(CreateRuleFromToken(values[0]));  break;
            case 2:
                result.Add(CreateRuleFromToken(values[0]));
                result.Add(CreateRuleFromToken(values[1]));
                break;
            case 3:
                result.Add(CreateRuleFromToken(values[0]));
                result.Add(CreateRuleFromToken(values[1]));
                result.Add(CreateRuleFromToken(values[2]));
                break;
            // With four or more tokens the first three are appended to result before the fourth
            // token is reported, so the caller's list has already changed when the exception
            // leaves.
            default:
                result.Add(CreateRuleFromToken(values[0]));
                result.Add(CreateRuleFromToken(values[1]));
                result.Add(CreateRuleFromToken(values[2]));
                throw new CssParseException(values[3]);
        }
        return result;
    }

    private Declaration CreateRuleFromToken(TokenReader expression)
    {
        switch (expression.TokenType)
        {
            // A plain identifier counts as a color, so any word that is not one of the style or
            // width keywords below is handed to ColorValue3.
            case TokenType.Ident:
            case TokenType.Color:
            case TokenType.Hexcolor:
                return new ColorValue3(Expression, new TokenReader[] { expression });
            case TokenType.KeywordHidden:
            case TokenType.KeywordDotted:
            case TokenType.KeywordDashed:
            case TokenType.KeywordSolid:
            case TokenType.KeywordDouble:
            case TokenType.KeywordGroove:
            case TokenType.KeywordRidge:
            case TokenType.KeywordInset:
            case TokenType.KeywordOutset:
            case TokenType.KeywordNone:
                return new ColumnRuleStyleProperty(Expression, new TokenReader[] { expression });
            // Width takes thin, thick and medium, the listed absolute and font-relative length
            // units, and a bare Number; other token types fall through to the error.
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
            case TokenType.ValueEms:
            case TokenType.ValueExs:
            case TokenType.ValuePx:
            case TokenType.ValueCm:
            case TokenType.ValueMm:
            case TokenType.ValueIn:
            case TokenType.ValuePt:
            case TokenType.ValuePc:
            case TokenType.Number:
                return new ColumnRuleWidthProperty(Expression, new TokenReader[] { expression });
        }
        // The offending token itself is reported, not the whole Expression.
        throw new CssParseException(expression);
    }

    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        return new ColumnRuleProperty();
    }
    /// <summary>
    /// Defaults follow a fixed order: style, then black as the color, then the initial width.
    /// </summary>
    protected override DeclarationList CreateDefaults()
    {
        var style = new DeclarationList();
        style.Add(ColumnRuleStyleProperty.CreateDefault());
        style.Add(ColorValue3.FromColor(Color.Black));
        style.Add(ColumnRuleWidthProperty.CreateInitial());
        return style;
    }

}
