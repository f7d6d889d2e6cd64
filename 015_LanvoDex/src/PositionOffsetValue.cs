/*
 * Turns one position token into a percentage or length offset and writes it back as CSS text.
 * Keywords map to fixed percentages, any other token goes through the length parser, and the
 * factory methods build the start and center offsets without a source token.
 */
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class PositionOffsetValue: CssValue2
{
    private readonly CssLength offset;

    /// <summary>
    /// Constructor using the <see cref="TokenReader"/> as a semantic value.
    /// </summary>
    /// <param name="A_0">
    /// The <see cref="TokenReader"/>.
    /// </param>
    internal PositionOffsetValue(TokenReader A_0)
        : base(A_0)
    {
        // Top and left map to 0%, right and bottom map to 100%, and center maps to 50%; for
        // example, a bottom keyword yields an offset of 100 percent.
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordTop:
                offset = new CssLength(0, CssUnitType.Percent);
                break;
            case TokenType.KeywordRight:
                offset = new CssLength(100, CssUnitType.Percent);
                break;
            case TokenType.KeywordLeft:
                offset = new CssLength(0, CssUnitType.Percent);
                break;
            case TokenType.KeywordBottom:
                offset = new CssLength(100, CssUnitType.Percent);
                break;
            case TokenType.KeywordCenter:
                offset = new CssLength(50, CssUnitType.Percent);
                break;
            default:
                // Every token that is not one of the five keywords is parsed as a length.
                offset = new LengthParser(false).Parse(A_0);
                break;
        }
    }

    /// <summary>
    /// Constructor using the <see cref="CssLength"/> as a semantic value.
    /// </summary>
    /// <param name="A_0">
    /// The <see cref="CssLength"/>.
    /// </param>
    private PositionOffsetValue(CssLength A_0)
        : base(TokenReader.Empty())
    {
        offset = A_0;
    }

    /// <summary>
    /// Gets the offset <see cref="CssLength"/>.
    /// </summary>
    public CssLength Value()
    {
        return offset;
    }

    protected override string ToCssText()
    {
        int nameLength = 2;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.AppendFormat(PdfNamedAction.DecodeName("", nameLength), offset);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Start gives 0%, the same offset as the top and left keywords, and Center gives the 50% of
    /// the center keyword.
    /// </summary>
    internal static PositionOffsetValue Start()
    {
        return new PositionOffsetValue(new CssLength(0, CssUnitType.Percent));
    }

    internal static PositionOffsetValue Center()
    {
        return new PositionOffsetValue(new CssLength(50, CssUnitType.Percent));
    }
}
