/*
 * Bit flags describing where a font comes from; None is zero, and members combine with OR.
 */
using System;

namespace LanvoDex.General.Render.ViewLayer.Entities
{
    [Flags]
    internal enum FontFlags
    {
        System = 0x01,
        Embedded = 0x02,
        Standart = 0x04,
        Subset = 0x08,
        None = 0x00
    }
}
