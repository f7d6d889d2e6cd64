/// <summary>
/// Represents an elevation that is either a length angle or one of two relative keywords, and
/// produces its CSS text from whichever applies. The constructor stores only the angle. The higher
/// and lower flags are set only by CreateHigher and CreateLower, which both start from the
/// zero-degree default.
/// </summary>
internal class ElevationValue : CssExpression
{
    private readonly CssLength angle;

    private bool isHigher;

    private bool isLower;

    internal ElevationValue(Token A_0, CssLength A_1) : base(A_0)
    {
        this.angle = A_1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetAngle()
    {
        return this.angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHigher()
    {
        return this.isHigher;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLower()
    {
        return this.isLower;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        // Higher is tested before lower, so a keyword wins over the angle. With neither flag set,
        // the text is the angle's own ToString result.
        if (this.IsHigher())
        {
            return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Elevation>().Format(LanvoDex.General.Paper.Css.Model.Elevation.Higher);
        }
        if (this.IsLower())
        {
            return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Elevation>().Format(LanvoDex.General.Paper.Css.Model.Elevation.Lower);
        }
        return this.angle.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ElevationValue CreateDefault()
    {
        return new ElevationValue(Token.CreateEmpty(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg));
    }

    public static ElevationValue CreateLower()
    {
        ElevationValue specialCaseHorizontalValue;
        // The angle stays at 0 degrees with an empty source token, so only the flag tells this
        // value apart from the default.
        specialCaseHorizontalValue = ElevationValue.CreateDefault();
        specialCaseHorizontalValue.isLower = true;
        return specialCaseHorizontalValue;
    }

    public static ElevationValue CreateHigher()
    {
        ElevationValue specialCaseHorizontalValue;
        specialCaseHorizontalValue = ElevationValue.CreateDefault();
        specialCaseHorizontalValue.isHigher = true;
        return specialCaseHorizontalValue;
    }
}
