/*
 * Holds the opacity CSS property as one unitless number clamped to the range 0 to 1. The value is
 * either parsed from tokens or supplied ready-made. ParseValue first records the important flag,
 * then requires a Number token, converts it with CssExpressionParser, and finally clamps the
 * result.
 */
using System.Collections;
using System.Collections.Generic;

class OpacityProperty : PropertyBase<CssValue2>
{
    internal OpacityProperty(CssToken nameToken,
        System.Collections.Generic.IList<CssToken> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, nameToken, valueTokens)
    {
    }

    internal OpacityProperty(CssValue2 value) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, value)
    {
    }

    private OpacityProperty()
    {
    }

    internal override CssValue2 ParseValue(
        System.Collections.Generic.IList<CssToken> tokens)
    {
        TokenReader reader = new TokenReader(GetNameToken(), tokens);
        reader.ReadImportant();
        // The important flag is stored before the number is checked, so it is kept even when the
        // parse then throws.
        SetImportant(reader.IsImportant());
        if (reader.CurrentToken().GetTokenType() !=
            LanvoDex.General.Paper.Css.Parser.TokenType.Number)
            throw new ParseException2(reader.CurrentToken());

        // The out argument of TryParseLength always replaces this starting value.
        var opacity = new CssLength(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        if (!new CssExpressionParser(true).TryParseLength(
            reader.CurrentToken(), out opacity))
        {
            throw new ParseException2(reader.CurrentToken());
        }

        // Out-of-range values are clamped rather than rejected, so 1.5 becomes 1 and -0.2 becomes
        // 0, both as plain numbers.
        if (opacity.Amount() < 0)
        {
            opacity = new CssLength(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        }
        else if (opacity.Amount() > 1)
        {
            opacity = new CssLength(1, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        }

        return new CssValue2(reader.CurrentToken(), opacity);
    }

    protected override PropertyBase<CssValue2> CreateDefaultProperty()
    {
        return new OpacityProperty();
    }

    public static OpacityProperty CreateOpaque()
    {
        // Full opacity of 1 is paired with an empty token because no source text exists for it.
        return new OpacityProperty(new CssValue2(CssToken.CreateEmpty(),
            new CssLength(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
