/*
 * Three apply modes numbered 0 to 2, so default(ApplyMode) is Never.
 */
namespace WelriTec
{
    internal enum ApplyMode : int
    {
        Never = 0,
        Always = 1,
        Conditional = 2
    }
}
