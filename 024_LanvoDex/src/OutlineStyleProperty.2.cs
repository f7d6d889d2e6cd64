/*
 * Declares outline-style as an enum property over BorderStyle, so it reuses the border style
 * keywords, and EnumPropertyBase does the parsing.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'outline-style'.
/// </summary>
internal class OutlineStyleProperty : EnumPropertyBase<BorderStyle>
{
    internal OutlineStyleProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.OutlineStyle, source, values)
    {
    }

    internal OutlineStyleProperty(BorderStyle val)
        : base(PropertyType.OutlineStyle, val)
    {
    }

    private OutlineStyleProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance through the private constructor.
    /// </summary>
    protected override PropertyBase<EnumValue<BorderStyle>> CreateFactory()
    {
        return new OutlineStyleProperty();
    }

    /// <summary>
    /// Each access returns a new instance whose default value is BorderStyle.None.
    /// </summary>
    public static OutlineStyleProperty Create
    {
        get
        {
            return new OutlineStyleProperty(BorderStyle.None);
        }
    }
}
