/*
 * Defines the justify-content property as an enum value, read from tokens or given directly, with
 * FlexStart as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性：行对其方位
/// </summary>
internal class JustifyContentProperty : PropertyBase<JustifyContent>
{
    internal JustifyContentProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.JustifyContent, token, tokens)
    {
    }

    internal JustifyContentProperty(JustifyContent value)
        : base(PropertyType.JustifyContent, value)
    {
    }

    private JustifyContentProperty()
    {
    }

    /// <summary>
    /// Uses the private constructor so that cloning keeps this exact type.
    /// </summary>
    protected override PropertyBase2<EnumValue<JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
