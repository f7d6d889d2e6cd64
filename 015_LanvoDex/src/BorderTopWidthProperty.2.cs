/*
 * Defines the border top width property on PropertyBase with BorderWidthValue, and this class
 * itself declares no parsing. CreateInitial wraps the value returned by BorderWidthValue.nqf(),
 * and CreateEmpty returns a blank instance of this type.
 */
using System.Collections.Generic;
internal class BorderTopWidthProperty
: PropertyBase<BorderWidthValue>
{
internal
BorderTopWidthProperty(CssToken nameToken,IList<CssToken>valueTokens)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth,nameToken,valueTokens)
{}
internal
BorderTopWidthProperty(BorderWidthValue value)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth,value)
{}
BorderTopWidthProperty()
{}
protected
override PropertyBase<BorderWidthValue>CreateEmpty()
{
return new BorderTopWidthProperty();
}
#region =====================================================
public static
BorderTopWidthProperty CreateInitial()
{
return new BorderTopWidthProperty(BorderWidthValue.nqf());
}
#endregion
}
