/*
 * Records which character codes from 0 to 256 a text uses and tracks the lowest and highest of
 * them, then writes a font dictionary, a widths array and a font descriptor for that range.
 * MarkUsedChars must run for all text before WriteContent. WriteContent writes the dictionary
 * first because that step builds the widths node from the marks made so far. Unused codes inside
 * the range still get an entry in the widths array.
 */
using System.Text;
using LanvoDex.Actions;
internal partial class CharsetFont: FontHandle{
internal CharsetFont(PdfPageContext context,string name,System.Drawing.FontStyle fontStyle): base (context ,name ,fontStyle ,false ){
// 257 slots cover codes 0 to 256; a character above 256 would index past the end, so text is
// expected to pass IsSingleByte first.
usedChars=new bool[257];
// Starts at the top index, so the first marked character below 256 replaces it.
firstChar=(char)256;
fontDescriptor=new FontDescriptor (context ,this );
}
internal void MarkUsedChars(string text){
for(int index=0;index<text.Length;index++){
char ch=text[index];
usedChars[ch]=true;
if(ch<firstChar){
firstChar=ch;
}
if(ch>lastChar){
lastChar=ch;
}
}
}
public override void WriteContent(PdfWriter writer){
WriteFontDictionary(writer);
// widthsNode is created inside WriteFontDictionary, so the dictionary must be written before this
// line uses it.
widthsNode.WriteTo(writer);
fontDescriptor.WriteTo(writer);
}
private void WriteFontDictionary(PdfWriter writer){
int key=1;
writer.BeginObject (this);
writer.BeginDictionary();
writer.WriteEntry (PdfNamedAction.DecryptString("",key),"First");
writer.WriteEntry (PdfNamedAction.DecryptString("",key),"Next");
writer.WriteEntry (PdfNamedAction.DecryptString("",key),string.Format (PdfNamedAction.DecryptString("",key),baseFontName));
writer.WriteInteger (PdfNamedAction.DecryptString("",key),firstChar);
writer.WriteInteger (PdfNamedAction.DecryptString("",key),lastChar);
// The widths text is built here at write time, so characters marked after this call are not
// included.
widthsNode=new NamedResourceNode (resourceOwner,this.BuildCharString());
writer.WriteEntry (PdfNamedAction.DecryptString("",key),widthsNode.IdText());
writer.WriteEntry (PdfNamedAction.DecryptString("",key),fontDescriptor.IdText());
writer.WriteEntry (PdfNamedAction.DecryptString("",key),"Parent");
writer.EndDictionary();
writer.EndObject();
}
protected override void BuildStyleName(){
int key=0;
StringBuilder builder=new StringBuilder (GetBaseName());
// Bold-italic is tested first because the single Bold or Italic tests would also match a style
// that has both.
if((style&(System.Drawing.FontStyle.Bold|System.Drawing.FontStyle.Italic)) ==(System.Drawing.FontStyle.Bold|System.Drawing.FontStyle.Italic)){
builder.Append (PdfNamedAction.DecryptString("",key));
}
else if((style&System.Drawing.FontStyle.Bold) ==System.Drawing.FontStyle.Bold){
builder.Append (PdfNamedAction.DecryptString("",key));
}
else if((style&System.Drawing.FontStyle.Italic) ==System.Drawing.FontStyle.Italic){
builder.Append (PdfNamedAction.DecryptString("",key));
}
baseFontName=builder.ToString();
}
internal override string BuildCharString(){
int key=19;
StringBuilder builder=new StringBuilder();
builder.Append (PdfNamedAction.DecryptString("",key));
// For example, with only 65 and 67 marked the loop emits the width of 65, a placeholder for the
// unused 66, then the width of 67.
for(char ch=firstChar;ch<=lastChar;ch++){
if(usedChars[ch]){
Margins2 glyph=metrics.GetGlyphTable().GetGlyph(ch);
builder.Append (this.ScaleWidth(glyph.Right));
}
else{
builder.Append (PdfNamedAction.DecryptString("",key));
}
// Separators go only between entries, never after the last one.
if(ch<lastChar){
builder.Append (PdfNamedAction.DecryptString("",key));
}
}
builder.Append (PdfNamedAction.DecryptString("",key));
return builder.ToString();
}
private string GetBaseName(){
int key=15;
string name=metrics.GetFontName();
// The metrics' font name wins; the edited family name is only a fallback when no font name exists.
if(name!=null){
return name;
}
name=metrics.GetFamilyName().Replace (PdfNamedAction.DecryptString("",key),PdfNamedAction.DecryptString("",key));
return name;
}
internal override bool IsWide{
get{
return false;
}
}
internal static bool IsSingleByte(string text){
for(int index=0;index<text.Length;index++){
// The limit is greater than 256, so 256 itself passes, matching the top slot of usedChars.
if(text[index]>256){
return false;
}
}
return true;
}
}
