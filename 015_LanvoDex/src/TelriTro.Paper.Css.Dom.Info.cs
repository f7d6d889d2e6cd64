/// <summary>
/// Holds an alignment value that is either one of the AlignmentAdjust keywords or a length wrapped
/// in LengthOrKeyword, and the kind of the token chosen at construction decides which. The two
/// SetValue overloads keep hasNode in step with whichever field was written last, and BuildText and
/// the getters rely on that flag. BuildText writes back the live form, formatting keywords through
/// the registered AlignmentAdjust converter. A default instance holds Auto.
/// </summary>
internal class AlignmentStyle : CssExpression {
private LanvoDex.General.Paper.Css.Model.AlignmentAdjust adjust;
private LengthOrKeyword node;
/// <summary>
/// Tells which field is current: true means node, false means adjust. The other field is not
/// cleared and keeps its default.
/// </summary>
private bool hasNode = false;
internal AlignmentStyle() : base(Token.CreateEmpty()) {
SetValue(LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto);
}
internal AlignmentStyle(Token A_0) : base(A_0) {
// These twelve keyword kinds are converted to AlignmentAdjust. Any other token kind goes to the
// length parser.
switch(A_0.Kind) {
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
SetValue(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.AlignmentAdjust>().Parse(A_0));
break;
default:
SetValue(LengthOrKeyword.FromLength(new CssValueParser(true).ParseLength(A_0)));
break;
}
}
[System.Runtime.CompilerServices.SpecialName]
protected override string BuildText() {
System.Text.StringBuilder a = new System.Text.StringBuilder();
// The length form wins whenever hasNode is set, so a stale adjust value is never written out.
if(HasNode()) {
a.Append((object)GetNode());
} else {
a.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.AlignmentAdjust>().Format(GetAdjust()));
}
return a.ToString();
}
[System.Runtime.CompilerServices.SpecialName]
internal static AlignmentStyle CreateDefault() {
return new AlignmentStyle();
}
[System.Runtime.CompilerServices.SpecialName]
public LengthOrKeyword GetNode() {
return node;
}
[System.Runtime.CompilerServices.SpecialName]
private void SetValue(LengthOrKeyword A_0) {
// The flag must change along with the field, or BuildText would format the wrong one.
hasNode = true;
node = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public LanvoDex.General.Paper.Css.Model.AlignmentAdjust GetAdjust() {
return adjust;
}
[System.Runtime.CompilerServices.SpecialName]
private void SetValue(LanvoDex.General.Paper.Css.Model.AlignmentAdjust A_0) {
hasNode = false;
adjust = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public bool HasNode() {
return hasNode;
}
}
