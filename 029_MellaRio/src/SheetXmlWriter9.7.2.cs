/*
 * Writes a worksheet's cells as XML elements through the shared xmlWriter, taking attribute values
 * from IdMap under string keys built from a prefix plus an index. WriteAllItems calls
 * WriteFormulaNode once per cell. Each cell element may hold a border child, a style tag and
 * groups of validation regions built by WriteArrayElements. Every Write method closes the elements
 * it opens before returning, so the nesting follows the order of the calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
internal partial class SheetXmlWriter9
{
private void WriteNamedValue(StyleSource2 style, string name)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteAttributeString("", "", null, name);
if (name == "")
{
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[AnchorRefKey]);
}
if (name == "")
{
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[OffsetRefKey]);
}
xmlWriter.WriteEndElement();
}
private void WriteAllItems()
{
CellList cells = worksheet.Cells();
int count = cells.Count;
for (int i = 0; i < count; i++)
{
SheetCell cell = cells[i];
// The IdMap key is cellKey with the cell index appended, so the cell at index 3 reads the entry
// stored under cellKey followed by "3".
WriteFormulaNode(cell, (cellKey + i));
}
}
private void WriteFormulaNode(SheetCell cell, string key)
{
xmlWriter.WriteStartElement("");
if (cell.FormulaObject() != null)
{
xmlWriter.WriteAttributeString("", "", null, GetNodeText(cell.FormulaObject()));
}
if (!IsReferenceOperator(ShapeRoot) || !IsArithmeticOperator(cell.CellValue().aicc()))
{
TokenKind3 kind = cell.CellValue().aicc();
// Error-literal and missing-argument values get a fixed attribute text, and every other kind is
// converted to text through FormulaReferenceHelper.
switch (kind)
{
case TokenKind3.ErrorLiteral:
case TokenKind3.MissingArgument:
xmlWriter.WriteAttributeString("", "", null, "");
break;
default:
xmlWriter.WriteAttributeString("", "", null, FormulaReferenceHelper.KindToText(cell.ValueToken()));
break;
}
}
if (cell.TextValue() != null && cell.TextValue() != "")
{
xmlWriter.WriteAttributeString("", "", null, ExpandReferenceText(cell.TextValue()));
}
if (cell.HasText() && worksheet.LeftBorder() != null && worksheet.LeftBorder().sak())
{
xmlWriter.WriteAttributeString("", "", null, "");
}
// The identifier comes from the key that WriteAllItems built for this cell.
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[key]);
if (IsSeparator(cell.CellValue().aicc()) || IsComparisonOperator(cell.CellValue().aicc()))
{
if (cell.DisplayFormulaObject() != null)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteAttributeString("", "", null, GetNodeText(cell.DisplayFormulaObject()));
xmlWriter.WriteEndElement();
}
}
if (cell.Borders() != null && cell.Borders().Count > 0)
{
// Only the first border record is written, and any later entries are ignored.
WriteFlagged(cell.Borders()[0]);
}
// The secondary style takes precedence: the primary style is used only when the secondary one has
// kind None, and no tag is written when both are None.
if (cell.SecondaryStyle().aokd() != ValueKind11.None)
{
WriteEmptyTag(cell.SecondaryStyle());
}
else if (cell.PrimaryStyle().aokd() != ValueKind11.None)
{
WriteEmptyTag(cell.PrimaryStyle());
}
// Validation regions are written as children before the cell element is closed.
WriteArrayElements(cell);
xmlWriter.WriteEndElement();
}
/// <summary>
/// Returns true when the current region starts a new group: there is no previous region, or the
/// colour, the fill colour or the aoja value differs. It returns false only when all three match.
/// </summary>
private bool AreStylesEqual(Region2 previous, Region2 current)
{
if (previous == null)
{
return true;
}
Color currentColor = current.yth().mup();
if (!currentColor.Equals(previous.yth().mup()))
{
return true;
}
Color currentFill = current.ytf().aois();
if (!currentFill.Equals(previous.ytf().aois()))
{
return true;
}
if (current.ytf().aoja() == previous.ytf().aoja())
{
return false;
}
return true;
}
private void WriteFlagged(CellRecord record)
{
xmlWriter.WriteStartElement("");
bool flagged = false;
// A set arjc adds one attribute, plus a second one only when arjb is false. Either flag on its own
// marks the record as flagged.
if (record.arjc())
{
xmlWriter.WriteAttributeString("", "", null, "");
if (!record.arjb())
{
xmlWriter.WriteAttributeString("", "", null, "");
}
flagged = true;
}
else if (record.arjb())
{
flagged = true;
}
if (flagged)
{
// For a flagged record, arjd is called before an empty child element is nested inside.
record.arjd();
xmlWriter.WriteStartElement("");
xmlWriter.WriteEndElement();
}
xmlWriter.WriteEndElement();
}
private void WriteSummary()
{
string title = (string) IdMap[titleKey];
// Without defaults, only the title element is written, and only when IdMap holds a title. The
// description and print options are skipped.
if (!includeDefaults)
{
if (title != null)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteAttributeString("", "", null, title);
xmlWriter.WriteEndElement();
}
return;
}
// The description is written when the worksheet has shapes, and the print options when it has
// comments.
if (worksheet.Shapes() != null)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[descriptionKey]);
xmlWriter.WriteEndElement();
}
if (worksheet.Comments() == null)
{
return;
}
xmlWriter.WriteStartElement("");
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[printOptionsKey]);
xmlWriter.WriteEndElement();
}
private bool IsReferenceOperator(TokenKind3 kind)
{
// Tests whether ShapeRoot is one of the range, union, intersection or reference kinds.
if (ShapeRoot != TokenKind3.Range && ShapeRoot != TokenKind3.Union && ShapeRoot != TokenKind3.Intersection && ShapeRoot != TokenKind3.Reference)
return false;
return true;
}
private bool IsArithmeticOperator(TokenKind3 kind)
{
if (ShapeRoot != TokenKind3.Add && ShapeRoot != TokenKind3.Subtract && ShapeRoot != TokenKind3.Multiply && ShapeRoot != TokenKind3.Divide && ShapeRoot != TokenKind3.Power && ShapeRoot != TokenKind3.Concatenate && ShapeRoot != TokenKind3.Percent)
return false;
return true;
}
private bool IsSeparator(TokenKind3 kind)
{
if (ShapeRoot != TokenKind3.Comma && ShapeRoot != TokenKind3.Semicolon)
{
return false;
}
return true;
}
private bool IsComparisonOperator(TokenKind3 kind)
{
if (ShapeRoot != TokenKind3.Equal && ShapeRoot != TokenKind3.NotEqual && ShapeRoot != TokenKind3.LessThan && ShapeRoot != TokenKind3.GreaterThan && ShapeRoot != TokenKind3.LessOrEqual)
return false;
return true;
}
private void WriteArrayElements(SheetCell cell)
{
ItemList2 items = cell.Validation();
if (items == null)
{
return;
}
if (items.CountMatches() < 1)
{
return;
}
// Consecutive regions that AreStylesEqual treats as matching are merged into one element with a
// count attribute. Example: for regions A, A, B, an element opens for index 0 and the run rises to
// 2 at index 1. At index 2 the count 2 is written, that element closes and a new one opens for
// index 2.
Region2 previous = null;
int count = items.CountMatches();
int run = 1;
for (int i = 0; i < count; i++)
{
Region2 current = items[i];
if (AreStylesEqual(previous, current))
{
if (i != 0)
{
if (run > 1)
{
xmlWriter.WriteAttributeString("", "", null, run.ToString());
}
xmlWriter.WriteEndElement();
run = 1;
}
if (i + 1 <= count)
{
xmlWriter.WriteStartElement("");
// The identifier key joins indexPrefix, the cell's FindIndex result and the region index.
xmlWriter.WriteAttributeString("", "", null, (string) IdMap[(indexPrefix + cell.FindIndex() + i)]);
}
}
else
{
run++;
}
previous = current;
}
// The last open group is closed here, and its count is written only when it spans more than one
// region.
if (run > 1)
{
xmlWriter.WriteAttributeString("", "", null, run.ToString());
}
if (count > 0)
{
xmlWriter.WriteEndElement();
}
}
private void WriteEmptyElement(CellSource source)
{
if (source != null)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteEndElement();
}
}
private void WriteOptionalElement(bool flag, BookRecord record)
{
string name;
// The flag chooses between two element names, and the element is written empty either way.
if (flag)
{
name = "";
}
else
{
name = "";
}
xmlWriter.WriteStartElement(name);
xmlWriter.WriteEndElement();
}
private void WriteEmptyTag(StyleSource2 style)
{
xmlWriter.WriteStartElement("");
xmlWriter.WriteEndElement();
}
}
