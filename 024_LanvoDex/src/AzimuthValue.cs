/// <summary>
/// Holds an azimuth value that is either an angle or one of two flag states, and writes it back as
/// CSS text. The constructors store the angle and whether a suffix string follows it. The static
/// factories start from a zero-degree default and then set the reversed or behind flag. ToCssString
/// checks those flags before it ever looks at the angle.
/// </summary>
internal class AzimuthValue : ValueBase 
{
    private readonly bool appendSuffix;

    private readonly CssDimension angle;

    /// <summary>
    /// Set only by CreateReversed; when true, ToCssString ignores both the angle and the behind
    /// flag.
    /// </summary>
    private bool reversed;

    private bool behind;

    internal AzimuthValue(TokenReader token, CssDimension angleValue)
        : this(token, angleValue, false)
    {
    }

    internal AzimuthValue(TokenReader token, CssDimension angleValue, bool withSuffix)
        : base(token)
    {
        angle = angleValue;
        appendSuffix = withSuffix;
    }

    public CssDimension Angle()
    {
        return angle;
    }

    public bool IsReversed()
    {
        return reversed;
    }

    public bool IsBehind()
    {
        return behind;
    }

    protected override string ToCssString()
    {
        // Reversed is checked before behind, so a value with both flags set would print the
        // Leftwards keyword.
        if (IsReversed())
        {
            return EnumParser.Get<LanvoDex.General.Paper.Css.Model.Azimuth>().Format(LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards);
        }

        if (IsBehind())
        {
            return EnumParser.Get<LanvoDex.General.Paper.Css.Model.Azimuth>().Format(LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards);
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // With the suffix flag, the angle's text is followed by a fixed string from DecodeString;
        // otherwise the angle text stands alone.
        if (appendSuffix)
        {
            builder.Append((object)angle);
            builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19));
        }
        else
        {
            builder.Append((object)angle);
        }

        return builder.ToString();
    }

    public static AzimuthValue CreateDefault()
    {
        // Zero degrees with an empty token; the flag factories below build on this, so their
        // stored angle is also 0deg.
        return new AzimuthValue(TokenReader.CreateEmpty(), new CssDimension(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg), false);
    }

    public static AzimuthValue CreateReversed()
    {
        AzimuthValue value = CreateDefault();
        value.reversed = true;
        return value;
    }

    public static AzimuthValue CreateBehind()
    {
        AzimuthValue value = CreateDefault();
        value.behind = true;
        return value;
    }
}
