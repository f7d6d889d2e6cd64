/*
 * A style that carries a name and can copy itself through its ICloneable implementation.
 */
using System;

internal class NamedStyle : StyleBase
{
    internal string StyleName { get; set; }
    internal NamedStyle Duplicate()
    {
        return (NamedStyle)((ICloneable)this).Clone();
    }
}
