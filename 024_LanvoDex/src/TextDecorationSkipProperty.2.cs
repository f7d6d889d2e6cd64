/*
 * Models the CSS text-decoration-skip property as an enum-valued property that can be built from
 * parsed tokens, from a TextDecorationSkip value, or empty.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The CSS text-decoration-skip property.
/// </summary>
internal class TextDecorationSkipProperty : CssProperty<TextDecorationSkip>
{
    private TextDecorationSkipProperty()
    {
    }

    internal TextDecorationSkipProperty(CssToken value, IList<CssToken> values) : base(PropertyType.TextDecorationSkip, value, values)
    {
    }

    internal TextDecorationSkipProperty(TextDecorationSkip textDecorationSkip) : base(PropertyType.TextDecorationSkip, textDecorationSkip)
    {
    }

    /// <summary>
    /// Outside code can reach the private parameterless constructor only through this override,
    /// which returns a new empty instance of this same type.
    /// </summary>
    protected override PropertyBase<EnumValue<TextDecorationSkip>> CreateEmptyProperty()
    {
        return new TextDecorationSkipProperty();
    }

    /// <summary>
    /// Shortcut for a property that already holds TextDecorationSkip.Objects.
    /// </summary>
    public static TextDecorationSkipProperty CreateObjectsInstance()
    {
        return new TextDecorationSkipProperty(TextDecorationSkip.Objects);
    }
}
