/*
 * Declares the justify-content property as an enum-valued property over JustifyContent. Instances
 * are built either from a parsed term and its specificity stack, or directly from an enum value.
 * The blank-instance hook and the default factory both create new objects of this class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements justify-content via EnumProperty infrastructure.
/// </summary>
internal class JustifyContentProperty : EnumProperty<JustifyContent>
{
    internal JustifyContentProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.JustifyContent, term, specificityStack)
    {
    }

    internal JustifyContentProperty(JustifyContent value)
        : base(PropertyType.JustifyContent, value)
    {
    }

    private JustifyContentProperty()
    {
    }

    protected override CssPropertyBase<PropertyValue<JustifyContent>> CreateEmptyTypedProperty()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// The default value is FlexStart, and a new instance is returned on each call.
    /// </summary>
    public static JustifyContentProperty CreateDefault()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }

}
