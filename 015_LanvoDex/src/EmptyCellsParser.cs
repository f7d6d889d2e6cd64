/// <summary>
/// Converts between EmptyCells values and their text and token forms. Format maps Show or Hide to a
/// string. The string TryParse lowercases its input before comparing it with fixed keywords, and
/// the Token TryParse switches on the token's Kind alone. An unmatched string or an unlisted enum
/// value raises ArgumentException, while an unmatched token returns false.
/// </summary>
class EmptyCellsParser: ValueParser2<LanvoDex.General.Paper.Css.Model.EmptyCells> {
public override string Format(LanvoDex.General.Paper.Css.Model.EmptyCells A_0){
{
switch(A_0){
case LanvoDex.General.Paper.Css.Model.EmptyCells.Show:
return LanvoDex.Actions.PdfNamedAction.b("",19);
case LanvoDex.General.Paper.Css.Model.EmptyCells.Hide:
return LanvoDex.Actions.PdfNamedAction.b("",19);
default:
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",19));
}
}
}
public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.EmptyCells A_1){
{
string value;
if((value=A_0.ToLower())==null)
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",4));
// Hide is checked before Show; each branch returns at once, so the order only affects which
// comparison runs first.
if(value==LanvoDex.Actions.PdfNamedAction.b("",4)){
A_1 = LanvoDex.General.Paper.Css.Model.EmptyCells.Hide; return true;
}
if(value==LanvoDex.Actions.PdfNamedAction.b("",4)){
A_1 = LanvoDex.General.Paper.Css.Model.EmptyCells.Show; return true;
}
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",4));
}
}
public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.EmptyCells A_1){
{
LanvoDex.General.Paper.Css.Parser.TokenType kind = A_0.Kind;
switch(kind){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordShow:
A_1 = LanvoDex.General.Paper.Css.Model.EmptyCells.Show;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHide:
A_1 = LanvoDex.General.Paper.Css.Model.EmptyCells.Hide;
return true;
}
// Show is assigned on failure only because an out parameter must be set; callers should rely on
// the false result.
A_1 = LanvoDex.General.Paper.Css.Model.EmptyCells.Show;
return false;
}
}
public EmptyCellsParser() { }
}
