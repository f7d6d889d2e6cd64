/*
 * Parses border image slice values. The property checks that there is at least one token and
 * passes the list to ImageSliceValue. That class pulls out an optional fill keyword, expands one
 * to four values into top, right, bottom and left, and parses each one with CssLengthParser. The
 * initial value is 100% on every side without fill. ToCssText writes the sides in that order and
 * appends fill when it is set.
 */
using System;
using System.Collections.Generic;
internal class BorderImageSliceProperty
: PropertyBase<ImageSliceValue>
{
internal
BorderImageSliceProperty(CssToken nameToken,IList<CssToken>valueTokens)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice,nameToken,valueTokens)
{}
internal
BorderImageSliceProperty(ImageSliceValue value)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice,value)
{}
BorderImageSliceProperty()
{}
internal
override ImageSliceValue Parse(IList<CssToken>tokens)
{
// An empty list throws here, before ImageSliceValue reads tokens[0] for its base.
if(0==tokens.Count)
throw new CssUnexpectedTokenException(GetOwner());
return new ImageSliceValue(tokens);
}
protected
override PropertyBase<ImageSliceValue>CreateEmpty()
{
return new BorderImageSliceProperty();
}
#region =====================================================
public static
BorderImageSliceProperty CreateInitial()
{
return new BorderImageSliceProperty(ImageSliceValue.CreateInitial());
}
#endregion
}
internal partial class ImageSliceValue
: CssValueNode
{
internal
ImageSliceValue(IList<CssToken>tokens)
:base(tokens[0])
{
IList<CssToken> values = new List<CssToken>();
foreach(var token in tokens)
{
// fill may appear anywhere in the list, and a second fill throws. Every other token counts as a
// slice value.
if(token.Type()==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill)
if(stw)
throw new CssUnexpectedTokenException(token);
else stw=true;
else values.Add(token);
}
// A fifth value throws and points at that token.
if(values.Count > 4)
throw new CssUnexpectedTokenException(values[4]);
values=ExpandToFour(values);
IParser<CssLength2> parser = new CssLengthParser();
sts=parser.__n5feceb66ffc86f38d952786c(values[0]);
stt=parser.__n5feceb66ffc86f38d952786c(values[1]);
stu=parser.__n5feceb66ffc86f38d952786c(values[2]);
stv=parser.__n5feceb66ffc86f38d952786c(values[3]);
}
internal
ImageSliceValue()
:base(CssToken.CreateEmpty())
{
var full = new CssLength2(100f,LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
sts = stt = stu = stv =full;
}
static
IList<CssToken>ExpandToFour(IList<CssToken>tokens)
{
// One value fills all four sides. Two values give top/bottom and right/left. With three values,
// left reuses the second, so "10 20 30" becomes 10 20 30 20.
var sides = new CssToken[4];
tokens.CopyTo(sides,0);
var count = tokens.Count;
switch(count)
{
case 1:
sides[1]=sides[2]=sides[3] = tokens[0];
break;
case 2:
sides[2]=tokens[0];
sides[3]=tokens[1];
break;
case 3:
sides[3]=tokens[1];
break;
}
return sides;
}
protected override string ToCssText()
{
var text = new System.Text.StringBuilder();
text.AppendFormat("{0} {1} {2} {3}",GetTop(),GetRight(),GetBottom(),GetLeft());
if(IsFilled())
text.Append(" fill");
return text.ToString();
}
#region =====================================================
public static
ImageSliceValue CreateInitial()
{
return new ImageSliceValue();
}
public
CssLength2 GetTop()
{
return sts;
}
public
CssLength2 GetRight()
{
return stt;
}
public
CssLength2 GetBottom()
{
return stu;
}
public
CssLength2 GetLeft()
{
return stv;
}
public
bool IsFilled()
{
return stw;
}
public
void SetFilled(bool filled)
{
stw=filled;
}
#endregion
}
