/*
 * Legend spacing levels: Close 0, Medium 1, Open 2.
 */
namespace MellaRio
{
    public enum LegendSpacingType
    {
        Close,
        Medium,
        Open
    }
}
