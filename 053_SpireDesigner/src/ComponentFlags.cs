/*
 * Bit flags for component traits, each a distinct bit combinable with OR.
 */
using System;

namespace Spire.Designer
{
    [Flags]
    internal enum ComponentFlags
    {
        Visible = 0x01,
        Enabled = 0x02,
        Selectable = 0x04,
        Resizable = 0x08,
        Movable = 0x10,
        Locked = 0x20,
    }
}
