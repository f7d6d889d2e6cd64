/*
 * Wraps one FlexibleLength as a flex-basis value, built either directly, from a plain Length or
 * from a single token. ToCssText defers to the measure's own text. The static Zero, One, Initial
 * and Auto properties build a fresh instance on every read.
 */
using LanvoDex.General.Paper.Css.Model;

class FlexBasisValue : ValueBase
{
    private FlexibleLength m_measure;

    internal FlexBasisValue(TokenReader style, FlexibleLength value)
        : base(style)
    {
        this.m_measure = value;
    }

    internal FlexBasisValue(TokenReader style, Length value)
        : this(style, FlexibleLength.FromLength(value))
    {
    }

    internal FlexBasisValue(TokenReader style)
        : base(style)
    {
        // With no parsed length given, the measure is built from the token itself.
        this.m_measure = new FlexibleLength(style);
    }

    public FlexibleLength Measure
    {
        get { return this.m_measure; }
    }

    protected override string ToCssText()
    {
        return this.Measure.ToString();
    }

    /// <summary>
    /// Zero and One are unitless numbers, 0 and 1, not lengths.
    /// </summary>
    public static FlexBasisValue Zero
    {
        get { return new FlexBasisValue(TokenReader.Initial, new FlexibleLength(0f, CssUnitType.Number)); }
    }

    public static FlexBasisValue One
    {
        get { return new FlexBasisValue(TokenReader.Initial, new FlexibleLength(1f, CssUnitType.Number)); }
    }

    public static FlexBasisValue Initial
    {
        get { return new FlexBasisValue(TokenReader.Initial, FlexibleLength.Initial); }
    }

    public static FlexBasisValue Auto
    {
        get { return new FlexBasisValue(TokenReader.Initial, FlexibleLength.Auto); }
    }
}
