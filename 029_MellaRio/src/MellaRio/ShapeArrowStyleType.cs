/*
 * Arrow head styles 0 to 5, with LineNoArrow at 0 the default.
 */
namespace MellaRio
{
    public enum ShapeArrowStyleType
    {
        LineNoArrow = 0,
        LineArrow = 1,
        LineArrowStealth = 2,
        LineArrowDiamond = 3,
        LineArrowOval = 4,
        LineArrowOpen = 5
    }
}
