/*
 * Arrow head widths 0 to 2, with ArrowHeadNarrow at 0.
 */
namespace MellaRio
{
    public enum ShapeArrowWidthType
    {
        ArrowHeadNarrow = 0,
        ArrowHeadMedium = 1,
        ArrowHeadWide = 2
    }
}
