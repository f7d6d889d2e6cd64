/*
 * Wraps a TextOrientation value as a TextOrientation property, built either from tokens or from a
 * value. MixedRight returns a new instance holding TextOrientation.MixedRight on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextOrientationProperty : CssStructValue<TextOrientation>
{
    internal TextOrientationProperty(Token token, IList<Token> values)
        : base(PropertyType.TextOrientation, token, values)
    {
    }

    internal TextOrientationProperty(TextOrientation value)
        : base(PropertyType.TextOrientation, value)
    {
    }

    /// <summary>
    /// Private, so a blank instance is reachable only through CreateInstance.
    /// </summary>
    private TextOrientationProperty()
    {
    }

    protected override CssPropertyValue<StructValue<TextOrientation>> CreateInstance()
    {
        return new TextOrientationProperty();
    }

    public static TextOrientationProperty MixedRight
    {
        get { return new TextOrientationProperty(TextOrientation.MixedRight); }
    }
}
