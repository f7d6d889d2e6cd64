/*
 * Builds a TextHeight property tagged PropertyType.TextHeight, either from CSS tokens or from a
 * direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextHeightProperty : PropertyBase<TextHeight>
{
    internal TextHeightProperty(CssToken propertyValue, IList<CssToken> relativeValues)
        : base(PropertyType.TextHeight, propertyValue, relativeValues)
    {
    }

    internal TextHeightProperty(TextHeight value)
        : base(PropertyType.TextHeight, value)
    {
    }

    private TextHeightProperty()
    {
    }

    /// <summary>
    /// Supplies the base class a blank instance of this same type through the private parameterless
    /// constructor.
    /// </summary>
    protected override PropertyBase2<EnumValue<TextHeight>> CreateEmpty()
    {
        return new TextHeightProperty();
    }

    /// <summary>
    /// Shortcut for a property set to TextHeight.Auto.
    /// </summary>
    public static TextHeightProperty CreateAuto()
    {
        return new TextHeightProperty(TextHeight.Auto);
    }
}
