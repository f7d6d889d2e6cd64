/*
 * Rectangle styles 0 and 4; values 1 to 3 have no name.
 */
namespace MellaRio
{
    public enum RectangleStyleType
    {
        Regular = 0,
        Shadowed = 4
    }
}
