/*
 * Sort keys: Values 0, BackgroundColor 1, FontColor 2.
 */
namespace MellaRio
{
    public enum SortComparsionType
    {
        Values,
        BackgroundColor,
        FontColor
    }
}
