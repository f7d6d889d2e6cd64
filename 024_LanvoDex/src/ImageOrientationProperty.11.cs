/*
 * Wraps the first term of an image-orientation declaration in an OrientationValue, with the auto
 * value as default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ImageOrientationProperty:PropertyBase<OrientationValue>
{
    internal ImageOrientationProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation,value,terms){}
    internal ImageOrientationProperty(OrientationValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation,value){}
    private ImageOrientationProperty(){}
    internal override OrientationValue ParseValue(IList<CssValue3> terms)
    {
        ValueReader termParser=new ValueReader(ValueToken,terms);
        // noOtherToken is called on the reader before the first term is read, and whatever
        // OrientationValue makes of that term is returned with no further checks here.
        termParser.noOtherToken();
        return new OrientationValue(termParser.peek());
    }
    protected override PropertyBase<OrientationValue> CreateDefault()
    {
        return new ImageOrientationProperty();
    }
    public static ImageOrientationProperty InitialValue
    {
        get
        {
            // A new instance is built on each access.
            return new ImageOrientationProperty(OrientationValue.AutoValue());
        }
    }
}
