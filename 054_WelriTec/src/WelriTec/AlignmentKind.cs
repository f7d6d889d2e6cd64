/*
 * Three alignment choices numbered 0 to 2, so default(AlignmentKind) is Normal.
 */
namespace WelriTec
{
    internal enum AlignmentKind : int
    {
        Normal = 0,
        Center = 1,
        Justify = 2
    }
}
