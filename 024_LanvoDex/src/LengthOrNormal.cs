/*
 * Parses a CSS value that is either the `normal` keyword or a length. A parsed value keeps one of
 * two states: IsNormal is set, or Length holds the parsed length.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthOrNormal : CssValue
{
    private readonly CssLength length;
    private readonly bool isNormal;

    internal LengthOrNormal(CssToken css) : base(css)
    {
        TokenType tokenType = css.NextToken();
        // The keyword is tried first, and it stops parsing before any length parser runs.
        if (tokenType == TokenType.KeywordNormal)
        {
            isNormal = true;
            return;
        }

        // A failed parse throws, so no instance is ever left with neither state.
        if (!new CssLengthParser(true).TryParse(css, out length))
        {
            throw new CssParseException(css);
        }

        // Percentages must be zero or more, while negative lengths in other units still pass.
        if (length.UnitType == CssUnitType.Percent)
        {
            if (length.Value < 0f)
            {
                throw new CssParseException(css);
            }
        }
    }

    /// <summary>
    /// Builds a value directly, with no source token to parse.
    /// </summary>
    internal LengthOrNormal(bool isNormal) : base(CssToken.EmptyParser())
    {
        this.isNormal = isNormal;
    }

    public CssLength Length
    {
        get
        {
            return length;
        }
    }

    public bool IsNormal
    {
        get
        {
            return isNormal;
        }
    }

    protected override string BuildText()
    {
        StringBuilder retVal = new StringBuilder();

        if (IsNormal)
        {
            retVal.Append("Landscape");
        }
        else
        {
            retVal.Append(Length);
        }

        return retVal.ToString();
    }

    /// <summary>
    /// Each read returns a new instance.
    /// </summary>
    public static LengthOrNormal CreateNormal
    {
        get
        {
            return new LengthOrNormal(true);
        }
    }
}
