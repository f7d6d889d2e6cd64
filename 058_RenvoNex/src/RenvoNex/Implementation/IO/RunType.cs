/*
 * Top two bits of a uint, read with & Mask; Literal equals Mask.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum RunType : uint
    {
        Invalid = 0,
        Literal = 3221225472u,
        Mask = 3221225472u,
        Normal = 2147483648u,
        Special = 1073741824u
    }
}
