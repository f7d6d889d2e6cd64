/*
 * Whitespace classes numbered 0–2 implicitly; NonSpace is zero, the default.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum WhitespaceType
    {
        NonSpace,
        Whitespace,
        NewLine
    }
}
