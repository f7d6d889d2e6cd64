/*
 * Maps border names onto BordersLineType numbers, so casting between the two enums keeps each
 * edge.
 */
namespace MellaRio
{
    public enum BorderIndex2007
    {
        left         =   BordersLineType.EdgeLeft,
        right        =   BordersLineType.EdgeRight,
        top          =   BordersLineType.EdgeTop,
        bottom       =   BordersLineType.EdgeBottom,
        diagonal     =   BordersLineType.DiagonalUp,
        /// <summary>
        /// None shares DiagonalDown's value 5.
        /// </summary>
        none         =   BordersLineType.DiagonalDown,
        vertical     =   254,
        horizontal   =   255
    }
}
