/*
 * Serializes records as nested XML through an XmlTextWriter, using element and attribute names
 * returned by RecordTableEnumerator.b. WriteCell is the main path. A record without Data gets only
 * its value list from WriteNamedItems. A record with Data gets a wrapper holding its formula text,
 * then either a grid of rows from WriteRows or a flat indexed list from WriteNamedItems.
 * HasDataRecords and CanParseAll decide whether values are treated as numeric, and that choice
 * picks the element name suffixes. The remaining helpers test cells for string values, write
 * format attributes, and report whether a cell has comments or validation items.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing.Imaging;
using System.Resources;
internal partial class SheetXmlWriter2 {
/// <summary>
/// Builds the output in two ways. With empty Data, only the values are written and the method
/// returns early. Otherwise an outer element holds the formula and then the values, and a null
/// formula writes nothing at all.
/// </summary>
private 
void WriteCell ( System.Xml.XmlTextWriter
writer,IRecordProperties record,bool detectType,bool multiLevel) {
string 
formula=null;bool numeric=true;string reference=null,cache=null;
if(record.Data() == null || record.Data().Length<=0)
{
if(record.Owner() == ValueKind4.Scatter)
cache =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
else
cache =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
// This runs after the Owner branch, so a Bubble record whose values all parse as numbers replaces
// the suffix chosen above when detectType is false.
if(record.Owner() == ValueKind4.Bubble && !detectType && this.CanParseAll(record.GetValues()))
cache =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
this.WriteNamedItems(writer,record,cache);
return;
}
// Returning here on null happens before any element is opened, so no unbalanced XML is left
// behind.
formula = this.BuildFormulaText(record);
if (formula == null)
return;
reference =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
// numeric stays true unless detectType calls HasDataRecords; multiLevel skips detection entirely.
if(multiLevel)
reference =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
else
if(detectType)
{
numeric =this.HasDataRecords(record);
if(numeric)
reference =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
else
reference =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
}
// The outer element stays open until the final WriteEndElement, so the formula and the values nest
// inside it.
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)+reference,null);
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4),null);
writer.WriteString(formula);writer.WriteEndElement();
if(multiLevel)
this.WriteRows(writer,record);
else
{
if(numeric)
cache = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
else
cache = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
this.WriteNamedItems(writer,record,cache);
}
writer.WriteEndElement();
}
/// <summary>
/// Accepts empty strings, so "1", "", "2.5" returns true. Any non-numeric text returns false, as
/// does a failing ToString, such as a null entry throwing. An empty list returns true.
/// </summary>
private 
System.Boolean CanParseAll ( System.Collections.ArrayList
values) {
for(int i=0;i<values.Count;i++)
{
try
{
string text=values[i].ToString();
if(text != "" && !SpreadsheetUtilities.IsNumericLiteral(text))
return false;
}
catch(Exception)
{
return false;
}
}
return true;}
private 
System.Boolean HasDataRecords ( IRecordProperties
record) {
// Scatter records count as numeric without their values being expanded.
if(record.Owner() == ValueKind4.Scatter)
return true;
int depth=0;
// ExpandValues reports the shape through depth. At depth 1 rows is a flat list of Fragment items;
// otherwise each entry is an ArrayList of Fragment items.
System.Collections.ArrayList rows =record.ExpandValues( record.IsReadOnly(),false ,ref depth);
if(rows == null || rows.Count == 0)
return false;
if(depth == 1)
{
for(int i=0;i<rows.Count;i++)
{
Fragment item=(Fragment)rows[i];
if(item.frm == CellType2.String)
return false;
}
return true;
}
// A single String-typed fragment in any row makes the whole record non-numeric.
int rowCount=rows.Count;
for(int r=0;r<rowCount;r++)
{
System.Collections.ArrayList row=(System.Collections.ArrayList)rows[r];
for(int c=0;c<row.Count;c++)
{
Fragment item=(Fragment)row[c];
if(item.frm == CellType2.String)
return false;
}
}
return true;}
/// <summary>
/// When firstRow is below lastRow, this walks rows firstRow through lastRow inclusive in column
/// firstColumn. Otherwise it walks columns firstColumn through lastColumn in row firstRow. The do
/// loops always test the first cell before comparing bounds.
/// </summary>
private 
System.Boolean IsRangeClear ( SheetDataWriter
sheet,System.Int32 firstRow,System.Int32
lastRow,System.Int32 firstColumn,System.Int32 lastColumn) {
if(firstRow < lastRow)
{
do
{
if(!this.IsDefaultState(sheet.GetCellAt(firstRow, firstColumn)))
return false;
firstRow++;
}
while(firstRow <= lastRow);
return true;
}
do
{
if(!this.IsDefaultState(sheet.GetCellAt(firstRow, firstColumn)))
return false;
firstColumn++;
}
while(firstColumn <= lastColumn);
return true;}
private 
bool IsDefaultState ( Cell3
cell) {
// A missing cell counts as default; only String-typed cells break the clear state.
if(cell == null)
return true;
CellType2 type=cell.ValueType();
return type != CellType2.String;}
/// <summary>
/// Transposes newline-separated texts into rows. For example, "a\nb" and "c" give lineCount 2 and
/// the rows [a, c] and [b, ""]. Shorter texts are padded with empty strings so every row holds one
/// entry per text.
/// </summary>
private 
void SplitRows ( System.Collections.ArrayList
result,System.Collections.ArrayList texts) {
int lineCount=0;
System.Collections.ArrayList parts=new System.Collections.ArrayList();
for(int i=0;i<texts.Count;i++)
{
string text=(string)texts[i];
string[] lines=text.Split('\n');
if(lines.Length>lineCount)
lineCount=lines.Length;
parts.Add(lines);
}
for(int line=0;line<lineCount;line++)
{
System.Collections.ArrayList row=new System.Collections.ArrayList(texts.Count);
for(int j=0;j<parts.Count;j++)
{
string[] lines=(string[])parts[j];
if(line<lines.Length)
row.Add(lines[line]);
else
row.Add("");
}
result.Add(row);
}
}
private 
void WriteRows ( System.Xml.XmlTextWriter
writer,IRecordProperties record) {string suffix =MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
// With no values, an empty element is written when the list exists and chart.Name is set.
// Otherwise one is written only when Length is positive and IsHidden is true.
if(record.GetValues() == null || record.GetValues().Count<=0)
{
if(record.GetValues() != null && chart.Name != null)
{
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),suffix),null);
writer.WriteEndElement();
return;
}
if(record.Length() > 0 && record.IsHidden())
{
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),suffix),null);
writer.WriteEndElement();
}
return;
}
System.Collections.ArrayList values=record.GetValues();
int count=values.Count;
if(count<=0)
return;
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),suffix),null);
// The count written is the number of source texts, not the number of split rows.
WriteQualifiedElement(writer,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),CellTokenMapper.ToInvariantString(count));
System.Collections.ArrayList rows=new System.Collections.ArrayList();
this.SplitRows(rows,values);
for(int r=0;r<rows.Count;r++)
{
System.Collections.ArrayList row=(System.Collections.ArrayList)rows[r];
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),null);
for(int i=0;i<row.Count;i++)
{
string text=(string)row[i];
// Empty entries are skipped, but i keeps counting, so each written index attribute is the entry's
// column position.
if(text == null || text.Length<=0)
continue;
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),null);
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),CellTokenMapper.ToInvariantString(i));
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),null);
writer.WriteString(text);
writer.WriteEndElement();writer.WriteEndElement();
}
writer.WriteEndElement();
}
writer.WriteEndElement();
}
private 
void WriteNamedItems ( System.Xml.XmlTextWriter
writer,IRecordProperties record,System.String suffix ) {
// Uses the same empty-list rules as WriteRows, but writes the values as one flat list instead of
// split rows.
if(record.GetValues() == null || record.GetValues().Count<=0)
{
if(record.GetValues() != null && chart.Name != null)
{
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),suffix),null);
writer.WriteEndElement();
return;
}
if(record.Length() > 0 && record.IsHidden())
{
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),suffix),null);
writer.WriteEndElement();
}
return;
}
System.Collections.ArrayList values=record.GetValues();
int count=values.Count;
if(count<=0)
return;
writer.WriteStartElement(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),suffix),null);
WriteQualifiedElement(writer,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),CellTokenMapper.ToInvariantString(count));
for(int i=0;i<count;i++)
{
object value=values[i];
// Null or empty values are skipped while i still advances, so indices match positions in
// GetValues.
if(value == null || value.ToString().Length<=0)
continue;
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),null);
writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),CellTokenMapper.ToInvariantString(i));
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19),null);
writer.WriteString(value.ToString());writer.WriteEndElement();writer.WriteEndElement();
}
writer.WriteEndElement();
}
private 
void WriteSection ( System.Xml.XmlTextWriter
writer,SheetCell cell) {
// A cell without a formula object produces no wrapper element at all. The inner call passes false
// for both flags, so values take the flat path without type detection.
if(cell.FormulaObject( )== null)
return;
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18),null);
this.WriteCell(writer,cell.FormulaObject(),false,false);
writer.WriteEndElement();
}
private 
void WriteProperty( System.Xml.XmlTextWriter
writer,ShapeFormat format,System.Boolean
applyDefault,System.Object owner ) { 
AlignmentKind5 kind =format.Kind();
writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),null);
// A Custom kind writes one attribute element and closes immediately, skipping the scale and effect
// output.
if(kind == AlignmentKind5.Custom)
{
WriteAttributeElement(writer,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
writer.WriteEndElement();
return;
}
if(kind != AlignmentKind5.None)
{
bool writeKind=true;
// For a SeriesPoint, the kind is left out when its cell's resolved format already has the same
// kind, so only differences from the parent are written.
if(owner is SeriesPoint)
{
SheetCell cell=((SeriesPoint)owner).ysx();
ShapeFormat parent=cell.ResolvedCellFormat();
if(parent != null && parent.Kind() == kind)
writeKind=false;
}
if(writeKind)
{
string code=CellTokenMapper.ToCodeString(kind);
WriteAttributeElement(writer,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),code);
}
}
if(!format.adsm)
WriteAttributeElement(writer,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),CellTokenMapper.ToInvariantString(format.ScaleLevel()));
// This changes the shared effect format before it is written: HasOutline becomes applyDefault only
// when it was false, so a true value is never cleared.
if(!format.EffectFormat().HasOutline)
format.EffectFormat().HasOutline = applyDefault;
this.WriteExtensionLink(writer,format.EffectFormat());
writer.WriteEndElement();}
private 
bool HasItems ( SheetCell
cell) {AttributeSet comments = cell.CommentsOrNull() ;
// Comments alone are enough to return true. Validation() is reached only after ExistingValidation
// returns non-null, and then any item with a non-null ytt() counts.
if(comments != null)
return true;
if(cell.ExistingValidation() == null)
return false;
NodeList items = cell.Validation();
for(int i=0;i<items.ItemCount();i++)
{
SeriesPoint item = items.ItemAt(i);
if(item.ytt() != null)
return true;
}
return false;}
}
