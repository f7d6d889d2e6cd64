/*
 * Holds a text decoration color, built either from a parsed token group or from a System.Drawing
 * Color. CreateEmpty returns a blank instance, and DefaultColor gives the preset used as a
 * default.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationColorProperty : PropertyBase<CssColorValue>
{
    #region Construct

    internal TextDecorationColorProperty(ComponentValue2 token, IList<ComponentValue2> group) :
    base(PropertyType.TextDecorationColor, token, group)
    { }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// A raw Color has no source token, so the value is paired with
    /// ComponentValue2.CreateDefault().
    /// </summary>
    private TextDecorationColorProperty(Color value)
        : base(PropertyType.TextDecorationColor, new CssColorValue(ComponentValue2.CreateDefault(), value))
    { }
    #endregion

    #region Methods

    protected override PropertyBase<CssColorValue> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Builds the preset through the private Color constructor, using Color.Black.
    /// </summary>
    public static TextDecorationColorProperty DefaultColor()
    {
        return new TextDecorationColorProperty(Color.Black);
    }
    #endregion
}
