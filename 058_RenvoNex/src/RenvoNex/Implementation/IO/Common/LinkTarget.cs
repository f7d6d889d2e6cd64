/*
 * Link target codes 0–3; Self is zero and so the default value.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum LinkTarget
    {
        Self = 0x0,
        Top = 0x1,
        Blank = 0x2,
        Parent = 0x3
    }
}
