/*
 * Seven ordinals numbered 0 to 6, each one less than its ordinal, so Third is 2.
 */
namespace WelriTec
{
    internal enum OrdinalKind : int
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
        Sixth = 5,
        Seventh = 6
    }
}
