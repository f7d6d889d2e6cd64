/*
 * Vertical alignment codes 0–2; Top is zero and so the default value.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum MetaVerticalAlign
    {
        Top = 0x0,

        Center = 0x1,

        Bottom = 0x2
    }
}
