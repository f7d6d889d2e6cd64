/*
 * Three states numbered 0 to 2, so the default is Hidden.
 */
namespace WelriTec
{
    internal enum VisibilityKind : int
    {
        Hidden = 0,
        Visible = 1,
        Collapsed = 2
    }
}
