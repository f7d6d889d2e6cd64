/*
 * Defines text-align as a keyword property over the TextAlign enum, with factories for the left
 * and right settings.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/css3-text/
/// text-align
/// </summary>
internal class TextAlignProperty : KeywordProperty<TextAlign>
{
    internal TextAlignProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.TextAlign, name, origiTokenValues)
    {

    }

    internal TextAlignProperty(TextAlign iniValue)
        : base(PropertyType.TextAlign, iniValue)
    {

    }

    private TextAlignProperty()
    {

    }

    /// <summary>
    /// Bare instance for the base class, built with the private constructor.
    /// </summary>
    protected override PropertyBase<KeywordValue<TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    /// <summary>
    /// Each factory wraps one fixed enum member without parsing tokens.
    /// </summary>
    public static TextAlignProperty CreateLeft()
    {
        return new TextAlignProperty(TextAlign.Left);
    }
    public static TextAlignProperty CreateRight()
    {
        return new TextAlignProperty(TextAlign.Right);
    }
}
