/*
 * Decoration bit flags combined with |; Underline | LineThrough gives 5, and None is 0.
 */
using System;

namespace LanvoDex.General.Paper.Css.Model
{
    [Flags]
    internal enum TextDecoration : int
    {
        None = 0,
        Underline = 1,
        Overline = 2,
        LineThrough = 4,
        Blink = 8
    }
}
