/*
 * Represents the image-orientation property. Parse builds an ImageOrientationValue from the token
 * returned by the reader's acmi(), and the default wraps ImageOrientationValue.aaat().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty : PropertyBase<ImageOrientationValue>
{
    internal ImageOrientationProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.ImageOrientation, source, tokens)
    { }
    internal ImageOrientationProperty(ImageOrientationValue value)
        : base(PropertyType.ImageOrientation, value)
    { }
    private ImageOrientationProperty()
        : base() { }

    internal override ImageOrientationValue Parse(IList<ComponentValue> tokens)
    {
        PropertyValueReader reader = new PropertyValueReader(ium(), tokens);

        // acmk() runs on the reader before acmi() supplies the token, so this method keeps that
        // order of calls.
        reader.acmk();

        return new ImageOrientationValue(
            reader.acmi());
    }

    protected override PropertyBase<ImageOrientationValue> CreateInstance()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateDefault()
    {
        return new ImageOrientationProperty(ImageOrientationValue.aaat());
    }


}
