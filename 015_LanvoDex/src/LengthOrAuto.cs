/*
 * Holds either the auto keyword or a single CSS length parsed from a token, and writes it back as
 * CSS text through ToCssString.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthOrAuto : ComponentBase
{
    private CssLength length;

    private bool isAuto;

    internal LengthOrAuto(TokenReader token)
        : base(token)
    {
        // An auto token sets only the flag and returns before any parsing, so GetLength stays
        // unset in that case.
        if (token.GetTokenType() == TokenType.KeywordAuto)
        {
            isAuto = true;
            return;
        }
        // Every token that is not auto is handed to the length parser; no other keyword is checked
        // here.
        CssLengthParser parser = new CssLengthParser(false);
        length = parser.Parse(token);
    }

    internal LengthOrAuto()
        : base(TokenReader.CreateEmpty())
    {
        isAuto = true;
    }

    [SpecialName]
    protected override string ToCssString()
    {
        int num = 13;
        StringBuilder stringBuilder = new StringBuilder();
        // A length is inserted into a format string, while auto writes a fixed text.
        if (!IsAuto())
        {
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), GetLength());
        }
        else
        {
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        return stringBuilder.ToString();
    }

    [SpecialName]
    public CssLength GetLength()
    {
        return length;
    }

    [SpecialName]
    public bool IsAuto()
    {
        return isAuto;
    }

    [SpecialName]
    public static LengthOrAuto CreateAuto()
    {
        LengthOrAuto result = new LengthOrAuto();
        result.isAuto = true;
        return result;
    }
}
