/// <summary>
/// Converts between BookmarkState values and their text and token forms. Format maps Open or Closed
/// to a string. The string TryParse lowercases its input and compares it against fixed keywords,
/// and the Token TryParse looks only at the token's Kind. Only the Token overload reports failure
/// by returning false; unmatched text or an unlisted enum value throws ArgumentException instead.
/// </summary>
class BookmarkStateParser: ValueParser2<LanvoDex.General.Paper.Css.Model.BookmarkState> {
public override string Format(LanvoDex.General.Paper.Css.Model.BookmarkState A_0){
{
switch(A_0){
case LanvoDex.General.Paper.Css.Model.BookmarkState.Open:
return LanvoDex.Actions.PdfNamedAction.b("",15);
case LanvoDex.General.Paper.Css.Model.BookmarkState.Closed:
return LanvoDex.Actions.PdfNamedAction.b("",15);
default:
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",15));
}
}
}
public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.BookmarkState A_1){
{
string value;
if((value=A_0.ToLower())==null)
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",8));
// Matching uses the lowercased copy, so input in any letter case matches the same way as lowercase
// input.
if(value==LanvoDex.Actions.PdfNamedAction.b("",8)){
A_1 = LanvoDex.General.Paper.Css.Model.BookmarkState.Open; return true;
}
if(value==LanvoDex.Actions.PdfNamedAction.b("",8)){
A_1 = LanvoDex.General.Paper.Css.Model.BookmarkState.Closed; return true;
}
// No match ends here with an exception, so callers of this overload never see a false result.
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",8));
}
}
public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.BookmarkState A_1){
{
LanvoDex.General.Paper.Css.Parser.TokenType kind = A_0.Kind;
if(kind==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen)
{
A_1 = LanvoDex.General.Paper.Css.Model.BookmarkState.Open;
return true;
}
if(kind==LanvoDex.General.Paper.Css.Parser.TokenType.KeywordClosed)
{
A_1 = LanvoDex.General.Paper.Css.Model.BookmarkState.Closed;
return true;
}
// A failed match still assigns Open because an out parameter must be set, so callers must check
// the returned bool before using the value.
A_1 = LanvoDex.General.Paper.Css.Model.BookmarkState.Open;
return false;
}
}
public BookmarkStateParser() { }
}
