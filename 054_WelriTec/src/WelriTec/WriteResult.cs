/*
 * Three members numbered 0 to 2, so the default is Points.
 */
namespace WelriTec
{
    internal enum WriteResult : int
    {
        Points = 0,
        Pixels = 1,
        Percent = 2
    }
}
