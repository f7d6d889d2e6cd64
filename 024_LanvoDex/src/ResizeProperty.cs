/*
 * Holds the resize keyword as a Resize enumeration value, with a none shortcut and a private blank
 * constructor for CreateEmpty.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ResizeProperty : PropertyBase<Resize>
{
    internal ResizeProperty(CssToken owner, IList<CssToken> values)
        : base(PropertyType.Resize, owner, values)
    {
    }

    internal ResizeProperty(Resize value)
        : base(PropertyType.Resize, value)
    {
    }

    private ResizeProperty()
        : base()
    {
    }

    protected override PropertyBase2<EnumValue<Resize>> CreateEmpty()
    {
        return new ResizeProperty();
    }

    /// <summary>
    /// Uses new to hide the base member of the same name, and returns this subclass set to
    /// Resize.None.
    /// </summary>
    public static new ResizeProperty CreateNone()
    {
        return new ResizeProperty(Resize.None);
    }
}
