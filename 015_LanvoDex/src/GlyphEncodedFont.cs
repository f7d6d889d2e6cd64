/*
 * Turns text into two-byte glyph IDs that are handed out in order of first use, and later writes
 * the font objects that describe them. charGlyphMap links code points to these IDs and glyphIdMap
 * links the font's glyph indexes to them, so both maps fill while text is encoded. All EncodeText
 * calls must come before WriteObjects and WriteStream. Those calls use the maps to build the width
 * array, to invert them into a ToUnicode map and to write the font program.
 */
using System.Text;
using LanvoDex.Actions;
internal partial class GlyphEncodedFont: FontHandle{
public GlyphEncodedFont(PdfPageContext context,string name,System.Drawing.FontStyle fontStyle): base (context ,name ,fontStyle ,true ){
charGlyphMap=new ChartModelHost ();
glyphIdMap=new ChartModelHost ();
descendantFont=new DescendantFont (context ,this );
toUnicodeStream=new ContentStream (context ,false );
// Reserves ID 0 for glyph index 0 and code point 0 before any text is encoded.
glyphIdMap.SetValue (0 ,0);
charGlyphMap.SetValue (0 ,0);
}
public byte[]EncodeText(string text){
char[]chars=text.ToCharArray();
// Two bytes are reserved for each char, but a surrogate pair uses two chars and yields one ID. For
// example, 3 chars holding one pair fill only 4 of 6 bytes.
byte[]buffer=new byte[chars.Length*2];
int length=0;
for(int index=0;index<chars.Length;index++){
uint codePoint=0;
int count=Document4.ReadCodePoint(chars,index,out codePoint);
// A count of 2 means the second char of the pair has been read too, so the loop skips it.
if(count==2){
index++;
}
int glyphId;
// A code point seen before reuses its ID without another glyph lookup.
object mapped=charGlyphMap[(int)codePoint];
if(mapped!=null){
glyphId=(int)mapped;
}
else{
int glyphIndex=metrics.GetGlyphIndex((int)codePoint);
object existing=glyphIdMap[glyphIndex];
if(existing!=null){
// A new code point that maps to an already used glyph index gets that glyph's existing ID, so one
// glyph never has two IDs.
glyphId=(int)existing;
charGlyphMap.SetValue ((int)codePoint,glyphId);
}
else{
// A new ID comes from glyphIdMap's count, so IDs follow the order in which glyphs are first met.
glyphId=glyphIdMap.GetCount();
glyphIdMap.SetValue (glyphIndex,glyphId);
charGlyphMap.SetValue ((int)codePoint,glyphId);
}
}
// High byte first: ID 300 is written as 1 then 44.
buffer[length++]=(byte)(glyphId>>8&255);
buffer[length++]=(byte)(glyphId&255);
}
// With no surrogate pairs the buffer is full and is returned without copying.
if(length>=chars.Length*2){
return buffer;
}
byte[]result=new byte[length];
System.Array.Copy (buffer,result,length);
return result;
}
public override void WriteStream(System.IO.Stream stream){
// With no font program writer set, nothing is written to the stream.
if(fontProgramWriter!=null){
fontProgramWriter.Invoke (metrics,glyphIdMap,stream);
}
}
internal override string BuildWidthArray(){
int key=3;
StringBuilder builder=new StringBuilder();
builder.Append (PdfNamedAction.DecryptString("",key));
for(int index=0;index<charGlyphMap.GetCount();index++){
// Each entry pairs an assigned ID with the scaled width of the character mapped to it, in
// charGlyphMap's stored order.
char ch=(char)charGlyphMap.GetKey(index);
int glyphId=(int)charGlyphMap.GetValueAt(index);
Margins2 glyph=metrics.GetGlyphTable().GetGlyph(ch);
string idText=glyphId.ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
string separator=PdfNamedAction.DecryptString("",key);
int width=this.ScaleWidth(glyph.Right);
string entry=string.Concat (idText,separator,width.ToString (System.Globalization.NumberFormatInfo.InvariantInfo),PdfNamedAction.DecryptString("",key));
builder.Append (entry);
}
builder.Append (PdfNamedAction.DecryptString("",key));
return builder.ToString();
}
public override void WriteObjects(PdfWriter writer){
WriteFontDictionary(writer);
// The font dictionary, the descendant font and the ToUnicode stream are written in this order.
descendantFont.WriteTo(writer);
WriteToUnicodeMap(writer);
}
internal override string BuildEncodedName(){
int key=14;
StringBuilder builder=new StringBuilder();
builder.Append (PdfNamedAction.DecryptString("",key));
string idText=string.Format (PdfNamedAction.DecryptString("",key),Id());
for(int index=0;index<idText.Length;index++){
// Each char of the formatted ID is moved up 17 code points, so a digit '3' (51) becomes 'D' (68).
builder.Append ((char)(idText[index]+17));
}
return builder.ToString();
}
private void WriteFontDictionary(PdfWriter writer){
int key=0;
writer.BeginObject (this);
writer.BeginDictionary();
writer.WriteEntry (PdfNamedAction.DecryptString("",key),PdfNamedAction.DecryptString("",key));
writer.WriteEntry (PdfNamedAction.DecryptString("",key),PdfNamedAction.DecryptString("",key));
writer.WriteEntry (PdfNamedAction.DecryptString("",key),PdfNamedAction.DecryptString("",key));
writer.WriteEntry (PdfNamedAction.DecryptString("",key),string.Format (PdfNamedAction.DecryptString("",key),baseFontName));
writer.WriteEntry (PdfNamedAction.DecryptString("",key),string.Format (PdfNamedAction.DecryptString("",key),descendantFont.IdText()));
writer.WriteEntry (PdfNamedAction.DecryptString("",key),toUnicodeStream.IdText());
writer.EndDictionary();
writer.EndObject();
}
private void WriteToUnicodeMap(PdfWriter writer){
int key=7;
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
// The mappings sit between the fixed opening and closing operators, and the stream reaches the
// writer only after all of them.
WriteCharMappings();
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
toUnicodeStream.WriteTo(writer);
}
private void WriteCharMappings(){
int key=12;
ChartModelHost map=BuildGlyphToCharMap();
// The number of entries is written as the operand before the entries themselves.
toUnicodeStream.WriteOperatorWithOperand (PdfNamedAction.DecryptString("",key),map.GetCount());
for(int index=0;index<map.GetCount();index++){
int glyphId=map.GetKey(index);
int charCode=(int)map.GetValueAt(index);
toUnicodeStream.WriteOperatorWithOperands (PdfNamedAction.DecryptString("",key),glyphId,charCode);
}
toUnicodeStream.WriteOperator (PdfNamedAction.DecryptString("",key));
}
private ChartModelHost BuildGlyphToCharMap(){
ChartModelHost map=new ChartModelHost();
for(int index=0;index<charGlyphMap.GetCount();index++){
int charCode=charGlyphMap.GetKey(index);
int glyphId=(int)charGlyphMap.GetValueAt(index);
// If two code points share an ID, the later one in charGlyphMap overwrites the earlier, so each ID
// maps back to one code point.
map[glyphId]=charCode;
}
return map;
}
protected override void BuildFontName(){
int key=2;
StringBuilder builder=new StringBuilder();
builder.Append (resourceName);
builder.Append (PdfNamedAction.DecryptString("",key));
builder.Append (metrics.GetFontName());
// Italic together with bold is tested before either alone, because each single test would also
// match both.
if(IsItalic()&&IsBold()){
builder.Append (PdfNamedAction.DecryptString("",key));
}
else if(IsItalic()){
builder.Append (PdfNamedAction.DecryptString("",key));
}
else if(IsBold()){
builder.Append (PdfNamedAction.DecryptString("",key));
}
baseFontName=builder.ToString();
}
internal override bool IsUnicode{
get{
return true;
}
}
}
