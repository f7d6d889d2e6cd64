/*
 * Builds a table object on a worksheet from one XML element, read with a forward-only XmlReader.
 * ReadTable uses the element's attributes to create the list object over a range, adds a hidden
 * workbook name for it, and sets its index, display name, totals, filter and style values. It then
 * walks the child elements and passes each one it recognises to ReadContentStream, ReadColumns or
 * ReadStyleInfo. ReadColumns gives ReadColumn a running position, and ReadColumn fills the column
 * already at that position. Each method expects the reader to start on its own element, and the
 * element-walking methods leave it past that element for the caller's loop.
 */
using System.Collections.Generic;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using System.Reflection;
internal class TableXmlReader
{
/// <summary>
/// Throws ArgumentNullException for a null argument and XmlException when the reader is not on the
/// expected element; an attribute that is absent leaves its setting untouched.
/// </summary>
public void ReadTable(System.Xml.XmlReader reader, MellaRio.Core.IWorksheet worksheet)
{
System.String tableName = default;
MellaRio.Core.IXLSRange range = default;
MellaRio.Core.IListObject listObject = default;
MellaRio.Core.Spreadsheet.XlsWorkbook workbook = default;
WorksheetTable table = default;
int rowCount, maxIndex;
System.String elementName, rowOffset;
MellaRio.Core.INamedRange namedRange;
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (worksheet == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
throw new System.Xml.XmlException();
}
tableName = null;
range = null;
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
tableName = reader.Value;
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
range = worksheet[reader.Value];
}
// The list object is created even when either attribute was missing, so tableName or range may
// still be null here.
listObject = worksheet.ListObjects.Create(tableName, range);
workbook = worksheet.Workbook as MellaRio.Core.Spreadsheet.XlsWorkbook;
// A workbook name is added only when both a non-empty name and a range were read; it refers to the
// table's range, and its record is flagged printed and hidden.
if (!string.IsNullOrEmpty(tableName) && range != null)
{
namedRange = workbook.Names.Add(tableName);
namedRange.RefersToRange = range;
(namedRange as MellaRio.Core.Spreadsheet.XlsName).Record.Printed = true;
(namedRange as MellaRio.Core.Spreadsheet.XlsName).Record.Hidden = true;
}
// XmlConvert.ToInt32 throws FormatException on text that is not an integer, so a malformed value
// aborts the whole read.
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
(listObject as WorksheetTable).SetIndex(System.Xml.XmlConvert.ToInt32(reader.Value));
maxIndex = workbook.MaxTableIndex;
workbook.MaxTableIndex = System.Math.Max(maxIndex, workbook.MaxTableIndex);
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
listObject.DisplayName = reader.Value;
}
table = listObject as WorksheetTable;
// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text throws.
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetTotalsRowShown(System.Xml.XmlConvert.ToBoolean(reader.Value));
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
rowCount = System.Xml.XmlConvert.ToInt32(reader.Value);
}
else
{
rowCount = 0;
}
// With no count attribute, the totals row count is set to 0 rather than left at its previous
// value.
table.SetTotalsRowCount(rowCount);
// When this attribute is present, a non-zero value enables filtering and the totals row count is
// reset to 0. When it is absent, filtering is enabled only if a non-zero count was read. For
// example, with the attribute absent and a count of 1, filtering is turned on; with the attribute
// set to "0", filtering is off and the count becomes 0.
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetAutoFilterEnabled(System.Xml.XmlConvert.ToInt32(reader.Value) != 0);
table.SetTotalsRowCount(0);
}
else if (table.GetTotalsRowCount() != 0)
{
table.SetAutoFilterEnabled(true);
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
rowOffset = reader.Value;
table.SetStyleIndex(System.Xml.XmlConvert.ToInt32(rowOffset));
}
// Returns from the last attribute visited, so that IsEmptyElement and Read act on the element
// itself and not on an attribute node.
reader.MoveToElement();
if (!reader.IsEmptyElement)
{
reader.Read();
// Whitespace, comments and other non-element nodes are skipped, and unknown elements are skipped
// with their whole subtree. The loop stops at the table's end tag.
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
elementName = reader.LocalName;
if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
ReadContentStream(reader, listObject);
}
else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
ReadColumns(reader, listObject.Columns);
}
else if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
ReadStyleInfo(reader, listObject);
}
else
{
reader.Skip();
}
}
}
// Consumes the end tag, or the element itself when it was empty, so the caller continues at the
// node that follows the table.
reader.Read();
}
private void ReadContentStream(System.Xml.XmlReader reader, MellaRio.Core.IListObject listObject)
{
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (listObject == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
throw new System.Xml.XmlException();
}
WorksheetTable table = (WorksheetTable)listObject;
// The element is not parsed here; its content is kept on the table as a stream.
table.cachedStream = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
}
private void ReadStyleInfo(System.Xml.XmlReader reader, MellaRio.Core.IListObject listObject)
{
WorksheetTable table = default;
bool isBuiltIn = default;
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (listObject == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
}
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
{
throw new System.Xml.XmlException();
}
table = (WorksheetTable)listObject;
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
// Enum.IsDefined with a string needs an exact, case-sensitive name match, so the case-sensitive
// Parse that follows cannot fail. The raw value is stored as the style name in both cases, so a
// name that is not built in is still kept.
isBuiltIn = System.Enum.IsDefined(typeof(MellaRio.TableBuiltInStyles), reader.Value);
if (isBuiltIn)
{
listObject.BuiltInTableStyle = (MellaRio.TableBuiltInStyles)System.Enum.Parse(typeof(MellaRio.TableBuiltInStyles), reader.Value, false);
}
table.SetTableStyleName(reader.Value);
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetShowFirstColumn(System.Xml.XmlConvert.ToBoolean(reader.Value));
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetShowLastColumn(System.Xml.XmlConvert.ToBoolean(reader.Value));
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetShowRowStripes(System.Xml.XmlConvert.ToBoolean(reader.Value));
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
{
table.SetShowColumnStripes(System.Xml.XmlConvert.ToBoolean(reader.Value));
}
reader.MoveToElement();
// Skip moves past the element and any children, because this method reads only its attributes.
reader.Skip();
}
private void ReadColumns(System.Xml.XmlReader reader, System.Collections.Generic.IList<MellaRio.Core.IListObjectColumn> columns)
{
int index = default;
string elementName = default;
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
}
if (columns == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
}
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
{
throw new System.Xml.XmlException();
}
// Counts only recognised column elements, so the nth one updates columns[n]; the list must already
// hold an entry at each such position.
index = 0;
if (!reader.IsEmptyElement)
{
reader.Read();
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
elementName = reader.LocalName;
if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
{
ReadColumn(reader, columns, index);
index++;
}
else
{
reader.Skip();
}
}
}
reader.Read();
}
private void ReadColumn(System.Xml.XmlReader reader, System.Collections.Generic.IList<MellaRio.Core.IListObjectColumn> columns, int index)
{
int id;
MellaRio.Core.IListObjectColumn column = default;
string elementName = default;
if (reader == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
}
if (columns == null)
{
throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
}
if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
{
throw new System.Xml.XmlException();
}
column = null;
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
{
id = System.Xml.XmlConvert.ToInt32(reader.Value);
// No column is created here; the id is set on the existing entry at the given position.
column = columns[index];
(column as MellaRio.Core.Spreadsheet.Tables.ListObjectColumn).SetId(id);
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
{
// The name is passed through UnescapeHexEscapes before it is assigned, while the totals label
// below is stored exactly as read.
column.Name = EscapedTextHelper.UnescapeHexEscapes(reader.Value);
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
{
column.TotalsRowLabel = reader.Value;
}
if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
{
// The parse ignores case, so "Sum" and "sum" give the same value; text that matches no member
// throws ArgumentException.
column.TotalsCalculation = (MellaRio.ExcelTotalsCalculation)System.Enum.Parse(typeof(MellaRio.ExcelTotalsCalculation), reader.Value, true);
}
reader.MoveToElement();
if (!reader.IsEmptyElement)
{
reader.Read();
while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
{
if (reader.NodeType != System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
elementName = reader.LocalName;
if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
{
// ReadElementContentAsString returns the element's text and moves past its end tag, so the loop
// needs no extra Read here.
column.CalculatedFormula = reader.ReadElementContentAsString();
}
else
{
reader.Skip();
}
}
}
// Consumes the column's end tag, or the empty element, so ReadColumns continues at the next
// sibling.
reader.Read();
}
}
