/*
 * Holds the image-orientation property and parses it into an ImageOrientationValue built from a
 * single token. CreateInitial wraps ImageOrientationValue's initial value.
 */
using System.Collections.Generic;

internal class ImageOrientationProperty : PropertyBase2<ImageOrientationValue>
{
    internal ImageOrientationProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, nameToken, tokens)
    {
    }
    
    internal ImageOrientationProperty(ImageOrientationValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, value)
    {
    }
    
    private ImageOrientationProperty()
    {
    }
    
    internal override ImageOrientationValue ParseValue(IList<CssToken> tokens)
    {
        ValueReader tokenReader = new ValueReader(GetNameToken(), tokens);
        // Unlike the CueBefore, NavIndex and Volume parsers, which read Current straight away,
        // this one calls MoveNext first, so the value comes from the token the reader lands on
        // after that call.
        tokenReader.MoveNext();
        return new ImageOrientationValue(tokenReader.Current());
    }
    
    protected override PropertyBase2<ImageOrientationValue> CreateDefault()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateInitial()
    {
        return new ImageOrientationProperty(ImageOrientationValue.CreateInitial());
    }
}
