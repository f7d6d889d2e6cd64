/// <summary>
/// Converts CSS alignment-baseline values between the enum and text or parser tokens. Format maps
/// each of the twelve enum members to a string from PdfNamedAction.b, and throws ArgumentException
/// for any other value. The token overload of TryParse switches on the token type and returns false
/// for tokens it does not know. The string overload lowercases its input and looks it up in a
/// keyword table kept in PdfVersionLookup.AlignmentBaselineKeywords, which is built on first use
/// and then shared by every instance.
/// </summary>
internal class AlignmentBaselineConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>{
public override string Format(LanvoDex.General.Paper.Css.Model.AlignmentBaseline value) {
switch (value)
{
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic:
return LanvoDex.Actions.PdfNamedAction.b("",1);
case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge:
return LanvoDex.Actions.PdfNamedAction.b("",1);
}
// Reached only for a value outside the twelve named members, such as an integer cast to the enum
// type.
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",1));
}
public override bool TryParse(ComponentValue value, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline result){
switch (value.GetTokenType())
{
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseScript:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
return true;
default:
break;
}
// An out parameter must be assigned on every path, so an unmatched token sets Baseline as a
// placeholder alongside the false result. Callers must check the return value rather than the
// result.
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
return false;
}
public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline result){
// Lowercasing makes the lookup case-insensitive, since the table uses default ordinal string
// comparison. A null value throws NullReferenceException here, so callers must pass a non-null
// string.
string text = value.ToLower();
if (text != null)
{
// The table is filled once and stored in a static field, so later calls on any instance reuse it.
// Each keyword maps to an index from 0 to 11, and the switch below turns that index into an enum
// member.
if (PdfVersionLookup.AlignmentBaselineKeywords == null)
{
// The capacity of 12 matches the twelve entries added below. Dictionary.Add throws
// ArgumentException if a key is already present, so the keys must all be distinct.
System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 0);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 1);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 2);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 3);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 4);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 5);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 6);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 7);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 8);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 9);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 10);
dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("",6), 11);
PdfVersionLookup.AlignmentBaselineKeywords = dictionary;
}
int index;
if (PdfVersionLookup.AlignmentBaselineKeywords.TryGetValue(text, out index))
{
// The order of these indexes differs from the order of the enum cases in Format, so the two lists
// must be kept in step by index when either one changes.
switch (index)
{
case 0:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
return true;
case 1:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
return true;
case 2:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
return true;
case 3:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
return true;
case 4:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
return true;
case 5:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
return true;
case 6:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
return true;
case 7:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
return true;
case 8:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
return true;
case 9:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
return true;
case 10:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
return true;
case 11:
result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
return true;
}
}
}
// This overload never returns false. Text that is not in the table, or an index the switch does
// not cover, ends here with ArgumentException. Callers must catch that exception instead of
// testing the result.
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",6));
}
public AlignmentBaselineConverter(){}
}
