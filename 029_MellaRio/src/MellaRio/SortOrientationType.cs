/*
 * Sort direction, TopToBottom 0 and LeftToRight 1.
 */
namespace MellaRio
{
    public enum SortOrientationType
    {
        TopToBottom,
        LeftToRight
    }
}
