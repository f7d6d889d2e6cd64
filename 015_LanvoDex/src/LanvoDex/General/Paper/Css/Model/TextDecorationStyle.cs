/*
 * Decoration line styles; Dotted, numbered 0, is the default value.
 */
using System;

namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextDecorationStyle : int
    {
        Dotted,
        Dashed,
        Solid,
        Double,
        Wavy
    }
}
