/*
 * Parses image-orientation into an OrientationValue built from the first declaration of the token
 * group, after the group passes Validate(). Initial() wraps OrientationValue.Initial().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class ImageOrientationProperty : PropertyBase<OrientationValue>
{
    internal ImageOrientationProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.ImageOrientation, firstValue, nextValues) { }

    internal ImageOrientationProperty(OrientationValue value) : base(PropertyType.ImageOrientation, value) { }

    private ImageOrientationProperty() { }

    internal override OrientationValue ParseValue(IList<ComponentValue2> values)
    {
        // Validate() runs before FirstDeclaration() is read, so any exception it raises stops
        // parsing before an OrientationValue is constructed.
        DeclarationGroup tokens = new DeclarationGroup(FirstValue(), values);
        tokens.Validate();
        return new OrientationValue(tokens.FirstDeclaration());
    }

    protected override PropertyBase<OrientationValue> CreateDefault()
    {
        // Returns an instance with no value, made by the private constructor.
        return new ImageOrientationProperty();

    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ImageOrientationProperty Initial()
    {
        return new ImageOrientationProperty(OrientationValue.Initial());
    }
}
