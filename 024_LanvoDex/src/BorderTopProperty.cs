/*
 * Parses the border-top shorthand. AggregateValue sorts each token group into a width, style or
 * color entry of the DeclarationList it is given, and CreateDefaultValues builds the three initial
 * entries in width, color, style order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderTopProperty : ShorthandPropertyBase
{
    internal BorderTopProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTop, left, right)
    {
    }

    private BorderTopProperty()
    {
    }

    protected override DeclarationList AggregateValue(IList<ComponentValue2> values, DeclarationList start)
    {
        // Only the first token of each group picks its kind, so every group adds one entry and
        // repeated kinds are all kept. Start is filled in place and returned.
        var enums = TokenGroups.Split(values);
        foreach (var term in enums)
        {
            var current = term[0];
            TokenType type = current.GetTokenType();
            switch (type)
            {
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                    start.Add(new BorderTopWidthCssProperty(Base, term));
                    break;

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
                    start.Add(new BorderStyleValue(Base, term));
                    break;

                // A hex color or an identifier becomes a color entry; keywords such as solid or
                // none match earlier cases by their own token types.
                case TokenType.Hexcolor:
                case TokenType.Ident:
                    start.Add(new BorderTopColorProperty(Base, term));
                    break;

                default:
                    // An unmatched first token throws, leaving any entries already added to start
                    // in place.
                    throw new CssParseException(current);
            }
        }

        return start;
    }
    protected override DeclarationList CreateDefaultValues()
    {
        var value = new DeclarationList();
        // The width default comes from CreateDefault, while color and style use Initial.
        value.Add(BorderTopWidthCssProperty.CreateDefault);
        value.Add(BorderTopColorProperty.Initial);
        value.Add(BorderStyleValue.Initial);
        return value;
    }

    protected override CssProperty<BorderWidthValue2> CreateInstance()
    {
        return new BorderTopProperty();
    }
}
