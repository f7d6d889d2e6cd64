/*
 * Bit flags for font styles; Regular is zero, so Bold | Italic gives 3.
 */
using System;

namespace LanvoDex.Graphics
{
    [Flags]
    public enum PdfFontStyle
    {
        Regular = 0x00,
        Bold = 0x01,
        Italic = 0x02,
        Underline = 0x04,
        Strikeout = 0x08
    }
}
