using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the justify-content value.
/// </summary>
internal class JustifyContentProperty : CssProperty<JustifyContent>
{
    /// <summary>
    /// Initializes a new instance of the JustifyContentProperty class.
    /// </summary>
    internal JustifyContentProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.JustifyContent, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the JustifyContentProperty class.
    /// </summary>
    internal JustifyContentProperty(JustifyContent value)
        : base(PropertyType.JustifyContent, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the JustifyContentProperty class.
    /// </summary>
    private JustifyContentProperty()
    {
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    /// <returns>The clone.</returns>
    protected override CssPropertyBase2<CssKeywordValue<JustifyContent>> CreateDefaultValue()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
