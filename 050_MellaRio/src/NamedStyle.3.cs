/*
 * Holds a name on top of the inherited font settings, and duplicates itself by cloning through
 * ICloneable.
 */
using System;

internal class NamedStyle : FontSettings
{
    string _name;

    internal string GetName()
    {
        return _name;
    }

    internal void SetName(string value)
    {
        _name = value;
    }

    internal NamedStyle Duplicate2()
    {
        return (NamedStyle)((ICloneable)this).Clone();
    }

    public NamedStyle()
    {
    }
}
