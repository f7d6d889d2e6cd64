/*
 * Represents an elevation value that carries either a length offset or one of two keyword flags,
 * and renders itself back to CSS text. The static factories start from a zero offset and set at
 * most one flag. ToCssText checks the flags before falling back to the offset.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ElevationValue : ComponentBase
{
    #region fields

    private readonly CssLength offset;
    /// <summary>
    /// Both flags are assigned only by the factories below. Each factory sets exactly one, so at
    /// most one flag is ever true.
    /// </summary>
    private bool isLower;
    private bool isHigher;

    #endregion

    #region construction

    internal ElevationValue(TokenReader token, CssLength offset) : base(token)
    {
        this.offset = offset;
    }

    #endregion

    #region accessors

    public CssLength Offset()
    {
        return offset;
    }

    public bool IsLower()
    {
        return isLower;
    }

    public bool IsHigher()
    {
        return isHigher;
    }

    #endregion

    #region privates

    protected override string ToCssText()
    {
        if (IsLower())
            return CssEnumRegistry.GetHandler<Elevation>().ToCss(Elevation.Higher);

        if (IsHigher())
            return CssEnumRegistry.GetHandler<Elevation>().ToCss(Elevation.Lower);

        return offset.ToString();
    }

    #endregion

    #region static members

    public static ElevationValue CreateDefault()
    {
        // The default has no source tokens and an offset of 0 in degrees. Keyword instances keep
        // this offset too.
        return new ElevationValue(TokenReader.Empty(), new CssLength(0f, CssUnitType.Deg));
    }

    public static ElevationValue CreateHigher()
    {
        ElevationValue item = CreateDefault();
        item.isHigher = true;
        return item;
    }

    public static ElevationValue CreateLower()
    {
        ElevationValue item = CreateDefault();
        item.isLower = true;
        return item;
    }

    #endregion
}
