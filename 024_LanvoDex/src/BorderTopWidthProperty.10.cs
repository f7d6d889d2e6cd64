/*
 * Models the border-top-width property as a PropertyBase over BorderWidthValue tagged
 * PropertyType.BorderTopWidth, and has no ParseValue override of its own, so PropertyBase handles
 * the name-and-values form.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BorderTopWidthProperty : PropertyBase<BorderWidthValue>
{
    internal BorderTopWidthProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, name, values)
    {
    }

    internal BorderTopWidthProperty(BorderWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    protected override PropertyBase<BorderWidthValue> CreateInstance()
    {
        // The parameterless constructor is private, so a blank instance of this concrete type can
        // only be made through this override.
        return new BorderTopWidthProperty();
    }

    [SpecialName]
    public static BorderTopWidthProperty Default()
    {
        return new BorderTopWidthProperty(BorderWidthValue.ocf());
    }
}
