/*
 * Wraps a JustifyContent enum value as the JustifyContent property, built either from tokens or
 * from a given value. CreateInstance returns a fresh instance made by the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class JustifyContentProperty
    : CssProperty<JustifyContent>
{
    internal JustifyContentProperty(ComponentValue token, IList<ComponentValue> tokens)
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

    protected override ComponentFactory<PropertyValue<JustifyContent>> CreateInstance()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// Builds the property straight from FlexStart, with no tokens to parse.
    /// </summary>
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
