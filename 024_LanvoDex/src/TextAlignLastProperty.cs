/*
 * Represents the TextAlignLast property as an enum-valued property, built either from component
 * values or directly from a TextAlignLast member.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextAlignLastProperty : EnumPropertyBase<TextAlignLast>
{
internal TextAlignLastProperty(ComponentValue2 value,IList<ComponentValue2>values) : base(PropertyType.TextAlignLast,value,values){}

internal TextAlignLastProperty(TextAlignLast value) : base(PropertyType.TextAlignLast,value){}

/// <summary>
/// Leaves the value to the base class default; within this class only CreateDefaultValue uses it.
/// </summary>
private TextAlignLastProperty() { }

protected override PropertyBase<EnumValue<TextAlignLast>>CreateDefaultValue()
{
return new TextAlignLastProperty();
}

public static TextAlignLastProperty CreateAuto() {
return new TextAlignLastProperty(TextAlignLast.Auto);
}
}
