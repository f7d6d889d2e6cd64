/*
 * Three list kinds numbered 0 to 2, so the default is Bullet.
 */
namespace WelriTec
{
    internal enum ContentState : int
    {
        Bullet = 0,
        Numbered = 1,
        Outline = 2
    }
}
