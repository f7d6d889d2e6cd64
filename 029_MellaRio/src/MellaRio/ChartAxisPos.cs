/*
 * Internal axis sides numbered 0 to 3: Left, Right, Bottom, Top.
 */
namespace MellaRio
{
    internal enum ChartAxisPos
    {
        Left,
        Right,
        Bottom,
        Top
    }
}
