/*
 * A flags-valued CSS property over TextDecoration, registered under
 * PropertyType.TextDecorationLine. It is built from parsed component values or from a ready value,
 * and starts as TextDecoration.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundRepeatItem : FlagsProperty<TextDecoration>
{
    internal BackgroundRepeatItem( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.TextDecorationLine, expression, style)
    {

    }

    internal BackgroundRepeatItem(TextDecoration value)
        : base(PropertyType.TextDecorationLine, value)
    {

    }

    private BackgroundRepeatItem()
    {

    }

    /// <summary>
    /// Gives the base class a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<TextDecoration>> CreateInstance()
    {
        return new BackgroundRepeatItem();
    }

    public static BackgroundRepeatItem CreateInitial()
    {
        return new BackgroundRepeatItem(TextDecoration.None);
    }
}
