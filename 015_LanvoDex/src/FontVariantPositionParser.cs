/// <summary>
/// Converts between FontVariantPosition values and their text and token forms, covering Normal, Sub
/// and Super. Format maps each of the three values to a string and throws ArgumentException for any
/// other value. The string TryParse lowercases its input and tests three keywords in turn, throwing
/// when none matches. The Token TryParse reads only the token's Kind, returning true for the three
/// keyword kinds and false otherwise.
/// </summary>
class FontVariantPositionParser: ValueParser2<LanvoDex.General.Paper.Css.Model.FontVariantPosition> {
public override string Format(LanvoDex.General.Paper.Css.Model.FontVariantPosition A_0){
{
switch(A_0){
case LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal:
return LanvoDex.Actions.PdfNamedAction.b("",0);
case LanvoDex.General.Paper.Css.Model.FontVariantPosition.Sub:
return LanvoDex.Actions.PdfNamedAction.b("",0);
case LanvoDex.General.Paper.Css.Model.FontVariantPosition.Super:
return LanvoDex.Actions.PdfNamedAction.b("",0);
default:
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",0));
}
}
}
public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.FontVariantPosition A_1){
{
string value;
if((value=A_0.ToLower())==null)
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",8));
// The lowercased copy is compared, so text in any letter case matches the same way as lowercase
// text.
if(value==LanvoDex.Actions.PdfNamedAction.b("",8)){
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal; return true;
}
if(value==LanvoDex.Actions.PdfNamedAction.b("",8)){
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Sub; return true;
}
if(value==LanvoDex.Actions.PdfNamedAction.b("",8)){
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Super; return true;
}
// Text matching none of the three keywords ends here with an exception, never with a false return.
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",8));
}
}
public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.FontVariantPosition A_1){
{
LanvoDex.General.Paper.Css.Parser.TokenType kind = A_0.Kind;
// Normal is handled before the switch on Sub and Super; the kinds are distinct, so splitting the
// test this way gives the same result as one switch.
if(kind==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
{
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal;
return true;
}
switch(kind){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub:
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Sub;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper:
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Super;
return true;
}
// Normal is assigned on failure only to fill the out parameter, so a false return must not be read
// as a parsed Normal.
A_1 = LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal;
return false;
}
}
public FontVariantPositionParser() { }
}
