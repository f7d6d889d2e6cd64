/*
 * Arrow head lengths 0 to 2, with ArrowHeadShort at 0.
 */
namespace MellaRio
{
    public enum ShapeArrowLengthType
    {
        ArrowHeadShort = 0,
        ArrowHeadMedium = 1,
        ArrowHeadLong = 2
    }
}
