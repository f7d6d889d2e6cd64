/// <summary>
/// Converts between CaptionSide values and their text and token forms. Format maps Top or Bottom to
/// a string. The string TryParse lowercases its input and compares it against fixed keywords, and
/// the Token TryParse inspects only the token's Kind. Text that matches no keyword and enum values
/// outside the two cases throw ArgumentException; only the Token overload returns false.
/// </summary>
class CaptionSideParser: ValueParser2<LanvoDex.General.Paper.Css.Model.CaptionSide> {
public override string Format(LanvoDex.General.Paper.Css.Model.CaptionSide A_0){
{
switch(A_0){
case LanvoDex.General.Paper.Css.Model.CaptionSide.Top:
return LanvoDex.Actions.PdfNamedAction.b("",2);
case LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom:
return LanvoDex.Actions.PdfNamedAction.b("",2);
default:
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",2));
}
}
}
public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.CaptionSide A_1){
{
string value;
if((value=A_0.ToLower())==null)
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",17));
// Bottom is tested before Top, but each test returns on a match, so the order does not change the
// result.
if(value==LanvoDex.Actions.PdfNamedAction.b("",17)){
A_1 = LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom; return true;
}
if(value==LanvoDex.Actions.PdfNamedAction.b("",17)){
A_1 = LanvoDex.General.Paper.Css.Model.CaptionSide.Top; return true;
}
// Unmatched text throws here rather than returning false.
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",17));
}
}
public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.CaptionSide A_1){
{
LanvoDex.General.Paper.Css.Parser.TokenType kind = A_0.Kind;
switch(kind){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
A_1 = LanvoDex.General.Paper.Css.Model.CaptionSide.Top;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
A_1 = LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom;
return true;
}
// Top is written on failure only to satisfy the out parameter; the false return is what signals
// the miss.
A_1 = LanvoDex.General.Paper.Css.Model.CaptionSide.Top;
return false;
}
}
public CaptionSideParser() { }
}
