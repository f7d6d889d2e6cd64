/*
 * Represents the TextOrientation property as an enum-valued property, built from component values
 * or a TextOrientation member, with CreateDefaultValue supplying an instance made by the
 * parameterless constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextOrientationProperty : EnumPropertyBase<TextOrientation>
{
internal TextOrientationProperty(ComponentValue2 value,IList<ComponentValue2>values) : base(PropertyType.TextOrientation,value,values){}

internal TextOrientationProperty(TextOrientation value) : base(PropertyType.TextOrientation,value){}

private TextOrientationProperty() { }

protected override PropertyBase<EnumValue<TextOrientation>>CreateDefaultValue()
{
return new TextOrientationProperty();
}

/// <summary>
/// Each call returns a new instance set to MixedRight rather than a shared one.
/// </summary>
public static TextOrientationProperty CreateMixedRight() {
return new TextOrientationProperty(TextOrientation.MixedRight);
}
}
