/*
 * Enum-valued justify-content property that can be built from parsed tokens or from a
 * JustifyContent value. The private constructor backs CreateEmpty, which the base class uses to
 * get blank instances.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class JustifyContentProperty : EnumPropertyBase<JustifyContent>
{
    internal JustifyContentProperty(CssToken token, IList<CssToken> values) : base(PropertyType.JustifyContent, token, values)
    {
    }

    internal JustifyContentProperty(JustifyContent value) : base(PropertyType.JustifyContent, value)
    {
    }

    private JustifyContentProperty()
    {
    }

    protected override PropertyBase<StructValueNode<JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// The default alignment is FlexStart.
    /// </summary>
    public static JustifyContentProperty CreateDefault()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
