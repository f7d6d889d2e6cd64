/*
 * Ties the JustifyContent enum to its property type through EnumProperty, so turning tokens into
 * an enum member is left to that base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class JustifyContentProperty : EnumProperty<JustifyContent>
{
    internal JustifyContentProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.JustifyContent, token, tokenList) { }
    internal JustifyContentProperty(JustifyContent value) : base(PropertyType.JustifyContent, value) { }
    private JustifyContentProperty() { }
    /// <summary>
    /// Returns a valueless instance from the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<JustifyContent>> buildFactoryInstance()
    {
        return new JustifyContentProperty();
    }
    /// <summary>
    /// Default factory that builds a new property holding FlexStart on every call.
    /// </summary>
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
