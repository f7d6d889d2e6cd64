/*
 * A font-building style that carries a name and copies itself through ICloneable, casting the copy
 * back.
 */
using System;

internal class NamedStyle : FontBuilder
{
    private string name;
    internal string Name { get { return name; } set { name = value; } }

    internal NamedStyle CloneStyle()
    {
        return (NamedStyle)((ICloneable)this).Clone();
    }
}
