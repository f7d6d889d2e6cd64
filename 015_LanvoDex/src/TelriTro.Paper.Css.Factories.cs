/*
 * Wraps the token of an import directive. GetUrl strips quotes from the token value, and GetText
 * puts a prefix before the token's raw value.
 */
using System; 
internal class ImportDirective : CssDirective {
private readonly Token token;
internal ImportDirective(Token A_0) : base(LanvoDex.General.Paper.Css.Model.DirectiveType.Import) {
token = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public string GetUrl() {
// Trim removes every leading and trailing single or double quote, so 'a.css' becomes a.css.
return token.Value.Trim(new char[] {'\'', '"'});
}
public override string GetText() {
System.Text.StringBuilder a = new System.Text.StringBuilder();
a.Append(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 15), token.RawValue));
return a.ToString();
}
}
