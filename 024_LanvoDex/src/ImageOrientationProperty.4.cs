/*
 * Models the image-orientation property as one ImageOrientationValue. It is created from parsed
 * terms, from a given value, or as a blank instance through CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty : PropertyBase<ImageOrientationValue>
{
    internal ImageOrientationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.ImageOrientation, term, terms)
    {
    }

    internal ImageOrientationProperty(ImageOrientationValue value) : base(PropertyType.ImageOrientation, value)
    {
    }

    private ImageOrientationProperty()
    {
    }

    /// <summary>
    /// Unlike the NavIndex and Volume parsers, this one advances the reader once before calling
    /// GetCurrent. The value therefore comes from the term the reader stands on after that step.
    /// </summary>
    internal override ImageOrientationValue Parse(IList<CssTerm> terms)
    {
        ComponentValueReader reader = new ComponentValueReader(GetPropertyName(), terms);
        reader.Advance();
        return new ImageOrientationValue(reader.GetCurrent());
    }

    protected override PropertyBase<ImageOrientationValue> CreateInstance()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateDefault()
    {
        return new ImageOrientationProperty(ImageOrientationValue.CreateDefault());
    }
}
