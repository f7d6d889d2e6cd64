/*
 * Parses the tokens of the azimuth property into an AzimuthValue that holds an angle in degrees,
 * the keyword token and a behind flag. Parse reads the tokens in order. An explicit angle returns
 * at once, and a position keyword maps to a fixed degree value. A behind token mirrors the final
 * angle into the rear half. CreateInitial and CreateEmpty build instances without parsing any
 * tokens.
 */
using System;
using System.Collections.Generic;
internal class AzimuthProperty
: PropertyBase<AzimuthValue>
{
internal
AzimuthProperty(CssToken nameToken,IList<CssToken>valueTokens)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth,nameToken,valueTokens)
{}
AzimuthProperty()
{}
internal
AzimuthProperty(AzimuthValue value)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth,value)
{}
internal
override AzimuthValue Parse(IList<CssToken>tokens)
{
// angle stays null when no keyword or angle token is seen, and keyword stays null when the list
// holds only behind or important.
CssLength2 angle = null;
bool behind = false;
CssToken keyword = null;
foreach(var token in tokens)
{
switch(token.Type())
{
case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
// An angle token ends parsing at once, so later tokens and any behind seen earlier are not
// applied. An angle that fails to parse throws.
if(!new AngleParser().__n5feceb66ffc86f38d952786c(token,out angle))
throw new CssUnexpectedTokenException(token);
return new AzimuthValue(token,angle);
case LanvoDex.General.Paper.Css.Parser.TokenType.Important:
continue;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
behind=true;
continue;
}
LanvoDex.General.Paper.Css.Model.Azimuth position;
// Any token not handled by the switch above must read as an Azimuth keyword, or the whole
// declaration throws. A later keyword overwrites the angle and keyword token of an earlier one.
if(!new StructReader<LanvoDex.General.Paper.Css.Model.Azimuth>().__n5feceb66ffc86f38d952786c(token,out position))
throw new CssUnexpectedTokenException(token);
keyword = token;
switch(position)
{
case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
angle = new CssLength2(270f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
angle = new CssLength2(300f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
angle = new CssLength2(320f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
angle = new CssLength2(340f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
angle = new CssLength2(0f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
angle = new CssLength2(20f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
angle = new CssLength2(40f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
angle = new CssLength2(60f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
angle = new CssLength2(90f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
break;
// leftwards and rightwards return their own values straight away, so any behind flag is dropped.
case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
return AzimuthValue.nok();
case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
return AzimuthValue.nol();
}
}
if(behind)
{
if(angle == null)
angle=new CssLength2(0f,LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
// This mirrors the angle from front to back. 40 (right) becomes 180-40 = 140, and 320 (left)
// becomes 540-320 = 220. A lone behind with no angle starts at 0 and becomes 180.
if(angle.NumericValue()<=180f)
angle=new CssLength2(180f-angle.NumericValue(),LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
else if(angle.NumericValue()>180f)
angle=new CssLength2(540f-angle.NumericValue(),LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
}
return new AzimuthValue(keyword,angle,behind);
}
protected
override PropertyBase<AzimuthValue>CreateEmpty()
{
return new AzimuthProperty();
}
#region =====================================================
public static
AzimuthProperty CreateInitial()
{
return new AzimuthProperty(AzimuthValue.noj());
}
#endregion
}
