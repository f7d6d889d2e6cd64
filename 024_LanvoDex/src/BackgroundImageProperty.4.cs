/*
 * Models the background-image CSS property holding an ImageValue tagged
 * PropertyType.BackgroundImage, built from a parsed term and its value list or from a given
 * ImageValue.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class BackgroundImageProperty : PropertyBase<ImageValue>
{
    private BackgroundImageProperty()
    {}

    internal BackgroundImageProperty(CssTerm term, IList<CssTerm> valueList) 
        : base(PropertyType.BackgroundImage, term, valueList)
    {}

    internal BackgroundImageProperty(ImageValue init)
        : base(PropertyType.BackgroundImage, init)
    { }

    /// <summary>
    /// Hands the base class a bare instance of this subclass via the private constructor.
    /// </summary>
    protected override PropertyBase<ImageValue> CreateInstance()
    {
        return new BackgroundImageProperty();
    }

    /// <summary>
    /// The default wraps whatever ImageValue.uoa() returns.
    /// </summary>
    public static BackgroundImageProperty CreateDefault()
    {
        return new BackgroundImageProperty(ImageValue.uoa());
    }
}
