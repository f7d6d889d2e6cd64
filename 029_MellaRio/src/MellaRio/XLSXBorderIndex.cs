namespace MellaRio
{
    /// <summary>
    /// Border element names of the xlsx styles part (border/left ... diagonal), numbered as BordersLineType.
    /// The diagonal-down border has no element of its own (the diagonal element's diagonalDown attribute).
    /// </summary>
    public enum XLSXBorderIndex
    {
        none = 5,
        diagonal = 6,
        left = 7,
        top = 8,
        bottom = 9,
        right = 10,
        vertical = 0xFE,
        horizontal = 0xFF
    }

    /// <summary>
    /// Border line style names of the xlsx styles part (border edge @style, written in camel case),
    /// numbered as LineStyleType.
    /// </summary>
    public enum XLSXBorderLineStyle
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantDashDot = 13
    }
}
