/*
 * Horizontal alignment codes 0–3; Left is zero and so the default.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum TextAlign
    {
        Left = 0x0,

        Center = 0x1,

        Right = 0x2,

        Justify = 0x3
    }
}
