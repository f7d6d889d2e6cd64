/*
 * Horizontal alignment codes 0 to 7, each used once, declared out of numeric order; general is 0.
 */
namespace MellaRio
{
    public enum HAlign2007
    {
        center = 2,
        centerContinuous = 6,
        distributed = 7,
        Fill = 4,
        general = 0,
        justify = 5,
        left = 1,
        right = 3
    }
}
