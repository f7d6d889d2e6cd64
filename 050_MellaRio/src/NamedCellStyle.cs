/*
 * A font-settings object that also carries a style name, and copies itself through the inherited
 * ICloneable.Clone.
 */
using System;

internal class NamedCellStyle : FontSettings
{
    private string styleName;

    internal string StyleName
    {
        get { return styleName; }
        set { styleName = value; }
    }

    internal NamedCellStyle Duplicate()
    {
        return (NamedCellStyle)((ICloneable)this).Clone();
    }

    public NamedCellStyle()
    {
    }
}
