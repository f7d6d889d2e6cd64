internal partial class DocumentExporter : System.IDisposable {
/// <summary>
/// Emits one character format as a fixed sequence of blocks, each guarded by format.HasKey on a
/// numeric key or by a property test. The order of the blocks here is the order they reach the
/// writer, so moving a block changes the output order.
/// </summary>
private void WriteCharacterFormat2(WelriTec.Formatting.CharacterFormat format){
// The same stringKey value of 6 is passed to every WelriTec.BookmarkStart.b call in this method.
int stringKey = 6;
// This writer.ᜃ call is matched by the final writer.ᜁ call at the end of the method, and every
// block below sits between the two.
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// Revision attributes are written only when the format's owner is a Paragraph. The insert and
// delete checks are independent, so a format with both flags set gets both blocks, insert first,
// each followed by its own writer.ᜁ call.
if(format.OwnerBase is WelriTec.Documents.Paragraph){
if(format.IsInsertRevision){
WriteRevisionAttributes(WelriTec.BookmarkStart.b("",stringKey), format.InsertRevision.ᜊ(), format.InsertRevision.ᜋ());
writer.ᜁ();
}
if(format.IsDeleteRevision){
WriteRevisionAttributes(WelriTec.BookmarkStart.b("",stringKey), format.DeleteRevision.ᜊ(), format.DeleteRevision.ᜋ());
writer.ᜁ();
}
}
if(!string.IsNullOrEmpty(format.CharStyleName)){
// Uses the resolved style's StyleId when CharStyle is set, and falls back to the raw CharStyleName
// when it is null.
string styleId = format.CharStyle == null ? format.CharStyleName : format.CharStyle.StyleId;
System.Collections.Generic.Dictionary<string, string> styleNameIds = document.StyleNameIds;
// Reverse lookup: if styleId appears as a value in StyleNameIds, it is replaced by the first key
// mapping to it, in dictionary enumeration order. If the value is absent, styleId is kept
// unchanged. If several keys share the value, only the first one found is used.
if(styleNameIds.ContainsValue(styleId)){
foreach(string key in styleNameIds.Keys){
if(styleNameIds[key] == styleId){
styleId = key;
break;
}
}
}
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// Before styleId is written, every occurrence of the substring returned by BookmarkStart.b is
// removed from it.
writer.ᜁ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], styleId.Replace(WelriTec.BookmarkStart.b("",stringKey),string.Empty));
writer.ᜁ();
}
// ApplyRunFonts runs before any of the key-driven properties, so its output comes ahead of them.
ApplyRunFonts(format);
// Each key in this run is written through WriteCharacterProperty only when the format holds it.
// Keys the format lacks produce nothing.
if(format.HasKey(268)){
WriteCharacterProperty(268, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(60)){
WriteCharacterProperty(60, WelriTec.BookmarkStart.b("",stringKey), format);
}
// When key 250 is present, its stored value is written. Otherwise a block is still emitted if both
// Bidi and Bold are true, so a bidi bold run always gets this block.
if(format.HasKey(250)){
WriteCharacterProperty(250, WelriTec.BookmarkStart.b("",stringKey), format);
}
else if(format.Bidi && format.Bold){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜁ();
}
if(format.HasKey(70)){
WriteCharacterProperty(70, WelriTec.BookmarkStart.b("",stringKey), format);
}
// This follows the same pattern as key 250, with key 260 paired with Italic instead of Bold.
if(format.HasKey(260)){
WriteCharacterProperty(260, WelriTec.BookmarkStart.b("",stringKey), format);
}
else if(format.Bidi && format.Italic){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜁ();
}
if(format.HasKey(120)){
WriteCharacterProperty(120, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(110)){
WriteCharacterProperty(110, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(80)){
WriteCharacterProperty(80, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(300)){
WriteCharacterProperty(300, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(90)){
WriteCharacterProperty(90, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(100)){
WriteCharacterProperty(100, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(170)){
WriteCharacterProperty(170, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(180)){
WriteCharacterProperty(180, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(440)){
WriteCharacterProperty(440, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(132)){
WriteCharacterProperty(132, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(330)){
WriteCharacterProperty(330, WelriTec.BookmarkStart.b("",stringKey), format);
}
if(format.HasKey(130)){
WriteCharacterProperty(130, WelriTec.BookmarkStart.b("",stringKey), format);
}
// A non-empty TextThemeColor.ᜃ() value takes precedence over the explicit colour, and the key
// 160/89 branch below is then skipped entirely. At most one secondary theme value is added, and
// TextThemeColor.ᜀ() wins over TextThemeColor.ᜁ() when both are non-empty.
if(!string.IsNullOrEmpty(format.TextThemeColor.ᜃ())){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], format.TextThemeColor.ᜃ());
if(!string.IsNullOrEmpty(format.TextThemeColor.ᜀ())){
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], format.TextThemeColor.ᜀ());
}
else if(!string.IsNullOrEmpty(format.TextThemeColor.ᜁ())){
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], format.TextThemeColor.ᜁ());
}
writer.ᜁ();
}
else if(format.HasKey(160) || format.HasKey(89)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// With TextColor empty and key 160 set, a constant string is written. With any non-empty
// TextColor, its RGB string is written. When only key 89 is set and the colour is empty, the block
// is opened and closed with no attribute.
if(format.TextColor == System.Drawing.Color.Empty && format.HasKey(160)){
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], WelriTec.BookmarkStart.b("",stringKey));
}
else if(format.TextColor != System.Drawing.Color.Empty){
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], ColorToRgbString(format.TextColor));
}
writer.ᜁ();
}
if(format.HasKey(150)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// The value passed is CharacterSpacing multiplied by 20, so a spacing of 1.5 becomes 30 before
// RoundToIntegerString formats it.
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.CharacterSpacing * 20f));
writer.ᜁ();
}
if(format.HasKey(200)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// The value passed is Position doubled, so a Position of 3 becomes 6.
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.Position * 2f));
writer.ᜁ();
}
// A TextScale of exactly 100 is suppressed even when key 290 is present.
if(format.HasKey(290) && format.TextScale != 100){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.TextScale));
writer.ᜁ();
}
// First pass over XmlProps. Element nodes whose OuterXml contains the marker string are written at
// this point in the sequence. The found flag is set for any matching node, element or not, so the
// second pass can skip them.
bool found = false;
int count = format.XmlProps.Count;
for(int i = 0; i < count; i++){
System.Xml.XmlNode node = format.XmlProps[i];
if(node.OuterXml.Contains(WelriTec.BookmarkStart.b("",stringKey))){
found = true;
if(node.NodeType == System.Xml.XmlNodeType.Element){
node.WriteTo(writer.ᜂ());
}
}
}
if(format.HasKey(310)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], MapTextEffect(format.TextEffect));
writer.ᜁ();
}
if(format.HasKey(770)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], MapEmphasis(format.EmphasisVal));
writer.ᜁ();
}
if(format.HasKey(220)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.Kerning * 2f));
writer.ᜁ();
}
if(format.HasKey(190)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.FontSize * 2f));
writer.ᜁ();
}
if(format.HasKey(350)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], RoundToIntegerString(format.FontSizeBidi * 2f));
writer.ᜁ();
}
// Highlight is written only when key 163 is set and HighlightColor is not Color.Empty.
if(format.HasKey(20) && format.HighlightColor != System.Drawing.Color.Empty){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], ColorToName(format.HighlightColor));
writer.ᜁ();
}
if(format.HasKey(140)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], UnderlineStyleName(format.UnderlineStyle));
// The underline colour goes into the same block as the underline style, and only when key 450 is
// set and the colour is non-empty.
if(format.HasKey(450) && format.UnderlineColor != System.Drawing.Color.Empty){
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], ColorToRgbString(format.UnderlineColor));
}
writer.ᜁ();
}
// A border is also written when its type is None but IsChanged is true, so a border that was
// changed back to None still reaches the output.
if(format.Border.BorderType != WelriTec.Documents.BorderStyle.None || format.Border.IsChanged){
WriteBorder(format.Border, WelriTec.BookmarkStart.b("",stringKey), 8);
}
if(!format.Shading.IsDefault){
ApplyCharacterFormat(format);
}
if(format.HasKey(210)){
writer.ᜃ(WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)]);
// Any SubSuperScript value other than SuperScript or SubScript falls to the default branch, which
// still writes a value.
switch(format.SubSuperScript){
case WelriTec.Documents.SubSuperScript.SuperScript:
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], WelriTec.BookmarkStart.b("",stringKey));
break;
case WelriTec.Documents.SubSuperScript.SubScript:
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], WelriTec.BookmarkStart.b("",stringKey));
break;
default:
writer.ᜀ(WelriTec.BookmarkStart.b("",stringKey), WelriTec.BookmarkStart.b("",stringKey), namespaceMap[WelriTec.BookmarkStart.b("",stringKey)], WelriTec.BookmarkStart.b("",stringKey));
break;
}
writer.ᜁ();
}
if(format.HasKey(265)){
WriteCharacterProperty(265, WelriTec.BookmarkStart.b("",stringKey), format);
}
// WriteCharacterFormat is called once if either key 380 or key 390 is present.
if(format.HasKey(380) || format.HasKey(390)){
WriteCharacterFormat(format);
}
// These helpers are called unconditionally, and each one decides for itself whether to write
// anything.
WriteLigatures(format);
WriteNumberForm(format);
WriteNumberSpacing(format);
WriteStylisticSets(format);
WriteContextualAlternates(format);
if(format.IsChangedFormat){
WriteCharacterFormatRevision(format);
}
// Second pass over XmlProps. A node that matched the marker necessarily set found, so the skip
// condition amounts to skipping every matching node. The result is that each remaining element
// node is written exactly once, after the revision data, and non-element nodes are never written
// in either pass.
int propertyCount = format.XmlProps.Count;
for(int j = 0; j < propertyCount; j++){
System.Xml.XmlNode property = format.XmlProps[j];
if(property.OuterXml.Contains(WelriTec.BookmarkStart.b("",stringKey)) && found){
continue;
}
if(property.NodeType == System.Xml.XmlNodeType.Element){
property.WriteTo(writer.ᜂ());
}
}
// This closes the block opened at the start of the method.
writer.ᜁ();
}
}
