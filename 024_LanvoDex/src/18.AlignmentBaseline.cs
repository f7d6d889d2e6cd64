/*
 * Holds one alignment-baseline value, which is either a caps-height flag or a keyword from the
 * AlignmentBaseline enum. The parameterless constructor and CreateDefault set the flag. The token
 * constructor sets the flag only for a KeywordCapsHeight token; for any other token it leaves the
 * flag false and parses the enum from the token. ToCssText writes the enum name only while the
 * flag is clear. SetBaseline stores a keyword and clears the flag.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AlignmentBaselineValue : ValueBase
{
    private AlignmentBaseline m_baseline;
    private bool m_usesCapsHeight;

    internal AlignmentBaselineValue() : base(TokenReader.Initial)
    {
        this.m_usesCapsHeight = true;
    }

    internal AlignmentBaselineValue(TokenReader style) : base(style)
    {
        TokenType type = style.Type;
        if (type == TokenType.KeywordCapsHeight)
        {
            this.m_usesCapsHeight = true;
        }
        else
        {
            m_baseline = EnumParser.Get<AlignmentBaseline>().Parse(style);
        }
    }

    protected override string ToCssText()
    {
        var sb = new System.Text.StringBuilder();

        // While the flag is set, the text is empty and no keyword name is written.
        if (!this.UsesCapsHeight())
        {
            sb.Append(EnumParser.Get<AlignmentBaseline>().GetName(this.Baseline));
        }
        else
        {
            sb.Append("");
        }

        return sb.ToString();
    }

    internal static AlignmentBaselineValue CreateDefault()
    {
        return new AlignmentBaselineValue();
    }

    public AlignmentBaseline Baseline
    {
        get { return this.m_baseline; }
    }

    private void SetBaseline(AlignmentBaseline value)
    {
        this.m_baseline = value;
        this.m_usesCapsHeight = false;
    }

    public bool UsesCapsHeight()
    {
        return this.m_usesCapsHeight;
    }
}
