/*
 * Models a CSS length that may instead be one of the keywords none or auto, kept as two flags
 * beside the numeric value and unit held by CssLength. The token constructor checks the token type
 * first and passes only non-keyword tokens to CssLengthParser, copying the parsed value and unit.
 * The factory methods build the keyword forms directly.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class CssKeywordLength : CssLength
{
    private bool isAuto;

    private bool isNone;

    public CssKeywordLength(float value, CssUnitType unit) : base(value, unit)
    {
    }

    internal CssKeywordLength(CssToken token) : base(0f, CssUnitType.Number)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            this.isNone = true;
            return;
        }
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            this.isAuto = true;
            return;
        }
        // Keyword tokens have already returned above, so only numeric tokens reach the parser.
        CssLength length = new CssLengthParser(true).Parse(token);
        this.SetValue(length.GetValue());
        this.SetUnit(length.GetUnit());
    }

    [SpecialName]
    public bool IsAuto()
    {
        return this.isAuto;
    }

    [SpecialName]
    public bool IsNone()
    {
        return this.isNone;
    }

    /// <summary>
    /// Both keyword forms return the same PdfNamedAction.b result for id 18 instead of the numeric
    /// value, which stays 0 for them.
    /// </summary>
    public override string ToCssText()
    {
        int id = 18;
        if (this.IsAuto())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", id);
        }
        if (this.IsNone())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", id);
        }
        return base.FormatValue();
    }

    /// <summary>
    /// The value and unit stay at 0 with Number, so callers must test IsAuto before reading the
    /// value.
    /// </summary>
    internal static CssKeywordLength CreateAuto()
    {
        return new CssKeywordLength(0f, CssUnitType.Number)
        {
            isAuto = true
        };
    }

    internal static CssKeywordLength CreateNone()
    {
        return new CssKeywordLength(0f, CssUnitType.Number)
        {
            isNone = true
        };
    }

    /// <summary>
    /// Copies value and unit only, so the result has neither keyword flag set.
    /// </summary>
    internal static CssKeywordLength FromLength(CssLength length)
    {
        return new CssKeywordLength(length.GetValue(), length.GetUnit());
    }
}
