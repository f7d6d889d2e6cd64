namespace MellaRio
{
    /// <summary>
    /// Each value equals a BordersLineType value, so casting between the two enums keeps the same
    /// edge.
    /// </summary>
    public enum BorderIndex2007
    {
        left         =   (int)BordersLineType.EdgeLeft,
        right        =   (int)BordersLineType.EdgeRight,
        top          =   (int)BordersLineType.EdgeTop,
        bottom       =   (int)BordersLineType.EdgeBottom,
        diagonal     =   (int)BordersLineType.DiagonalUp,
        none         =   (int)BordersLineType.DiagonalDown,
        vertical     =   254,
        horizontal   =   255
    }
}
