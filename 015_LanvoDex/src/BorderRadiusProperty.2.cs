/*
 * Splits the border radius value into four corner declarations. Tokens before a slash are
 * horizontal radii and tokens after it are vertical radii. Each list of one to four values is
 * expanded the same way as box sides, and a missing vertical list reuses the horizontal one.
 * Corner i gets horizontal[i] and vertical[i], in the order top-left, top-right, bottom-right,
 * bottom-left. CreateInitialParts gathers the initial value of each corner in that same order.
 */
using System;
using System.Collections.Generic;
internal class BorderRadiusProperty
: CompositeProperty
{
internal
BorderRadiusProperty(CssToken nameToken,IList<CssToken>valueTokens)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRadius,nameToken,valueTokens)
{}
BorderRadiusProperty()
{}
protected
override DeclarationList ParseInto(IList<CssToken>tokens,DeclarationList declarations)
{
if(0==tokens.Count)
throw new CssUnexpectedTokenException(GetOwner());
IList<CssToken> horizontal = new List<CssToken>();
IList<CssToken> vertical = new List<CssToken>();
var beforeSlash = true;
foreach(var token in tokens)
{
// Only one slash is allowed, and a second one throws.
if(LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide==token.Type())
{
if(!beforeSlash)
throw new CssUnexpectedTokenException(token);
beforeSlash=false;
continue;
}
if(beforeSlash) horizontal.Add(token);
else vertical.Add(token);
}
if(horizontal.Count > 4)
throw new CssUnexpectedTokenException(horizontal[4]);
if(vertical.Count > 4)
throw new CssUnexpectedTokenException(vertical[4]);
// At least one horizontal value is required, so input that begins with a slash throws.
if(horizontal.Count==0)
throw new CssUnexpectedTokenException(GetOwner());
horizontal=ExpandToFour(horizontal);
if(vertical.Count==0)
vertical=horizontal;
else
vertical=ExpandToFour(vertical);
// For "10px 20px / 5px", horizontal expands to 10px 20px 10px 20px and vertical to 5px four times.
// Top-left then gets 10px 5px and top-right gets 20px 5px.
declarations.Add(new BorderTopLeftRadius2(GetOwner(),new CssToken[]{horizontal[0],vertical[0]}));
declarations.Add(new BorderTopRightRadius2(GetOwner(),new CssToken[]{horizontal[1],vertical[1]}));
declarations.Add(new BorderBottomRightRadius2(GetOwner(),new CssToken[]{horizontal[2],vertical[2]}));
declarations.Add(new BorderBottomLeftRadius2(GetOwner(),new CssToken[]{horizontal[3],vertical[3]}));
return declarations;
}
static
IList<CssToken>ExpandToFour(IList<CssToken>tokens)
{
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
protected
override DeclarationList CreateInitialParts()
{
return new DeclarationList(){BorderTopLeftRadius2.aivz(),
BorderTopRightRadius2.qvj(),
BorderBottomRightRadius2.ahfm(),
BorderBottomLeftRadius2.ahfn()};
}
protected
override PropertyBase<PropertyValue>CreateEmpty()
{
return new BorderRadiusProperty();
}
}
