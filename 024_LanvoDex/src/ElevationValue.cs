/*
 * Holds an elevation value as a CssMeasure plus two flags for the higher and lower keywords. When
 * either flag is set, CssText prints that keyword in place of the measure.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ElevationValue : ValueBase
{
    private readonly CssMeasure item;

    private bool isHigher;

    private bool isLower;

    internal ElevationValue(TokenReader source, CssMeasure item) : base(source)
    {
        this.item = item;
    }

    public CssMeasure Value
    {
        get
        {
            return this.item;
        }
    }

    public bool IsHigher
    {
        get
        {
            return this.isHigher;
        }
    }

    public bool IsLower
    {
        get
        {
            return this.isLower;
        }
    }

    protected override string CssText
    {
        get
        {
            // Higher is checked before lower, so a value with both flags set would print as
            // higher. With neither flag set, the measure's own text is used.
            if (this.IsHigher)
            {
                return EnumParser.Instance<Elevation>().GetName(Elevation.Higher);
            }

            if (this.IsLower)
            {
                return EnumParser.Instance<Elevation>().GetName(Elevation.Lower);
            }
            return this.item.ToString();
        }
    }

    public static ElevationValue CreateDefault()
    {
        // The default is 0 degrees with an empty source token. CreateLower and CreateHigher start
        // from it and only set their flag, so their measure stays at 0deg.
        return new ElevationValue(TokenReader.CreateEmpty(), new CssMeasure(0f, CssUnitType.Deg));
    }

    public static ElevationValue CreateLower()
    {
        ElevationValue initialize = CreateDefault();
        initialize.isLower = true;
        return initialize;
    }

    public static ElevationValue CreateHigher()
    {
        ElevationValue initialize = CreateDefault();
        initialize.isHigher = true;
        return initialize;
    }
}
