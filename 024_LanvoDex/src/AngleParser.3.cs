/*
 * Reads a CSS angle from a component-value token. A cached regex takes the number at the start of
 * the token text, and the token's type chooses degrees, radians or gradians. Parse calls TryParse
 * and turns a failed read into a CssParseException.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AngleParser : NumberReaderBase<CssAngle>
{
    #region · Expression ·

    private static Regex expPattern
    {
        get
        {
            // The regex is built on first access and kept in expValid, so later calls reuse the
            // same Regex object.
            return expValid ?? (expValid = RegexFactory.Create(TokenType.Number,
                RegexFactory.Position.ExactlyStarts));
        }
    }

    #endregion

    #region NumberReaderBase<CssAngle> 成员

    public override bool TryParse(ComponentValue2 tReader, out CssAngle result)
    {
        var mValue = expPattern.Match(tReader.Value);
        // If the number matches but the type is none of the three angle units, result stays null
        // and the final check returns false.
        result = null;
        if (!mValue.Success)
            return false;

        // The unit comes from the token type, not from the text. For example, a ValueDeg token
        // whose matched number is 45 gives CssAngle(45, Deg).
        var value = float.Parse(mValue.Value, CssAngle.ParseFormat);
        var type = tReader.Type;
        switch (type)
        {
            case TokenType.ValueDeg:
                result = new CssAngle(value, CssUnitType.Deg);
                break;
            case TokenType.ValueRad:
                result = new CssAngle(value, CssUnitType.Rad);
                break;
            case TokenType.ValueGrad:
                result = new CssAngle(value, CssUnitType.Grad);
                break;
        }

        return result != null;
    }

    /// <summary>
    ///     Converts string to value, parser must success.
    /// </summary>
    /// <param name="tReader"><see cref="ComponentValue2" /> to parse</param>
    public override CssAngle Parse(ComponentValue2 tReader)
    {
        CssAngle value;
        // The exception is built from the token that failed.
        if (!TryParse(tReader, out value))
            throw new CssParseException(tReader);
        return value;
    }

    #endregion
}
