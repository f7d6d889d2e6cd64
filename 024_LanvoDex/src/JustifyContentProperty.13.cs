// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Enum-backed justify-content property. The enum base turns either parsed tokens or a
/// JustifyContent member into its value, tagged PropertyType.JustifyContent.
/// </summary>
internal class JustifyContentProperty : EnumPropertyBase<JustifyContent>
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
    /// Returns a bare instance from the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<EnumValue<JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// Default value is FlexStart.
    /// </summary>
    public static JustifyContentProperty CreateDefault()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
}
