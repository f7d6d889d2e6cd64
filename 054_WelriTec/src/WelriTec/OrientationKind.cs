/*
 * Four orientations numbered 0 to 3, so the default is Default.
 */
namespace WelriTec
{
    internal enum OrientationKind : int
    {
        Default = 0,
        Portrait = 1,
        Landscape = 2,
        Custom = 3
    }
}
