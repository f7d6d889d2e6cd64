/*
 * Orientation codes with Portrait 1 and Landscape 2; 0 has no name.
 */
namespace MellaRio
{
    public enum PageOrientationType
    {
        Landscape = 2,
        Portrait = 1
    }
}
