/*
 * List styles numbered 0–6; None is zero and so the default value.
 */
using System;

namespace RenvoNex.Implementation.IO.Common
{
    internal enum ListStyle
    {
        None = 0x0,
        Bullet = 0x1,
        Decimal = 0x2,
        LowerAlpha = 0x3,
        UpperAlpha = 0x4,
        LowerRoman = 0x5,
        UpperRoman = 0x6
    }
}
