/// <summary>
/// Holds a value that is one of three things: the initial keyword, the last keyword, or an integer
/// taken from a parsed length. The token kind picks which one. The parameterless constructor, used
/// by CreateDefault, starts in the last state. BuildText checks isInitial before isLast.
/// </summary>
internal class AutoKeywordStyle : CssExpression {
private bool isInitial;
private bool isLast = false;
private int value;
internal AutoKeywordStyle() : base(Token.CreateEmpty()) {
isLast = true;
}
internal AutoKeywordStyle(Token A_0) : base(A_0) {
switch(A_0.Kind) {
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInitial:
isInitial = true;
break;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLast:
isLast = true;
break;
default:
// The explicit int cast truncates toward zero, so a length of 2.7 is stored as 2.
value = (int)new CssValueParser(true).ParseLength(A_0).Value();
break;
}
}
[System.Runtime.CompilerServices.SpecialName]
protected override string BuildText() {
System.Text.StringBuilder a = new System.Text.StringBuilder();
if(isInitial) {
a.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
} else if(isLast) {
a.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
} else {
a.Append(value);
}
return a.ToString();
}
[System.Runtime.CompilerServices.SpecialName]
internal static AutoKeywordStyle CreateDefault() {
return new AutoKeywordStyle();
}
[System.Runtime.CompilerServices.SpecialName]
public bool IsInitial() {
return isInitial;
}
[System.Runtime.CompilerServices.SpecialName]
public bool IsLast() {
return isLast;
}
[System.Runtime.CompilerServices.SpecialName]
public int GetValue() {
return value;
}
}
