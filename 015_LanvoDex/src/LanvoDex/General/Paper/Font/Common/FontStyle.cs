/*
 * Font style bits, where Regular is 1, so zero names no style.
 */
using System;

namespace LanvoDex.General.Paper.Font.Common
{
    [Flags]
    internal enum FontStyle
    {
        Regular = 1,
        Bold = 2,
        Italic = 4,
    }
}
