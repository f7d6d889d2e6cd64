/*
 * Represents the CSS resize property as an enum-valued property, built either from parsed terms
 * and defaults or from a Resize value directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ResizeProperty : EnumProperty<Resize>
{
    internal ResizeProperty(CssTerm m_value, IList<CssTerm> m_def)
        :base(PropertyType.Resize, m_value, m_def) { }

    internal ResizeProperty(Resize resize)
        : base(PropertyType.Resize, resize) { }

    private ResizeProperty()
        : base() { }

    /// <summary>
    /// Overrides the base hook so an empty instance is this subclass, made through the private
    /// parameterless constructor.
    /// </summary>
    protected override CssProperty<CssValue2<Resize>> CreateEmpty()
    {
        return new ResizeProperty();
    }

    public static ResizeProperty CreateNone()
    {
        return new ResizeProperty(Resize.None);
    }
}
