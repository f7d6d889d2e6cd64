/*
 * Reads parts of a worksheet XML stream through an XmlTextReader and turns them into plain strings
 * and shape settings. ReadTagArray walks the children of one element and fills a four-slot string
 * array. It hands rich-text children to ReadRichTextRuns and multi-line children to
 * ReadMultiLineText, and each of those gathers indexed entries into a list, then joins them into
 * one string between a prefix and a suffix. ReadStyleElement builds a SpreadsheetShape from the
 * children of another element and adds it to the cell's style list. Each reader method starts on
 * an opening element and leaves the reader just past its end.
 */
using System.Text;

using System.Collections.Generic;

using System.Xml;

internal partial class WorksheetXmlReader2
{
/// <summary>
/// The slots returned are: [0] the reference text, [1] text from a rich-text or multi-line child,
/// [2] a value written only by ReadRichTextRuns, and [3] a default that a multi-line child
/// replaces; slots never written stay null.
/// </summary>
private string[] ReadTagArray(XmlTextReader reader)
{
int key = 15;
string[] result = new string[4];
result[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
// An empty element has no children to read, so it is skipped and only slot 3 is filled.
if (reader.IsEmptyElement)
{
reader.Skip();
return result;
}
string reference = null;
string text = null;
reader.Read();
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
// Every branch below must consume the current node through Skip, ReadElementString or a nested
// reader, or the loop would stop advancing.
if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
{
reader.Skip();
continue;
}
if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string value = reader.ReadElementString();
// The value is wrapped only when it contains a comma, has no '!', and starts with neither '(' nor
// '{'; for example "A1,B2" is wrapped, while "(A1,B2)" and "S!A1,B2" are kept as read.
if (value[0] != '(' && value.IndexOf('!') == -1 && value.IndexOf(',') != -1 && value[0] != '{')
{
value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
reference = value;
// When the looked-up substring occurs anywhere in the reference, its first four characters are
// dropped.
if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
{
reference = reference.Substring(4);
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
text = ReadRichTextRuns(reader, result);
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
text = ReadMultiLineText(reader);
result[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
result[0] = reference;
result[1] = text;
return result;
}

/// <summary>
/// Collects text items by their line attribute across paragraph children and appends a separator to
/// the lines of every paragraph after the first. It then joins the lines, each stripped of trailing
/// newlines, between a prefix and a suffix.
/// </summary>
private string ReadMultiLineText(XmlTextReader reader)
{
int key = 5;
var builder = new StringBuilder(50);
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
reader.Read();
int lineCount = 0;
var lines = new List<string>(5);
// Paragraphs are counted from 0, so the first paragraph adds no separators.
int paragraph = -1;
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != XmlNodeType.Element)
{
reader.Skip();
continue;
}
if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
paragraph++;
if (reader.IsEmptyElement)
{
reader.Skip();
continue;
}
reader.Read();
// This is reset for each paragraph, so gap detection only covers lines skipped within the current
// paragraph.
int lastLine = -1;
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != XmlNodeType.Element || !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
{
reader.Skip();
continue;
}
string text = null;
// int.Parse throws if the attribute is missing or is not a whole number.
int line = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
reader.Read();
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
{
text = reader.ReadElementString();
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
if (line >= lines.Count)
{
for (int index = lines.Count - 1; index < line; index++)
{
lines.Add("");
}
}
if (line - lastLine > 1)
{
for (int gap = lastLine + 1; gap < line; gap++)
{
if (paragraph > 0)
{
lines[gap] = lines[gap] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
}
}
if (paragraph > 0)
{
lines[line] = lines[line] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
}
if (text != null)
{
lines[line] = lines[line] + text;
}
lastLine = line;
}
reader.ReadEndElement();
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
// A count element pre-fills that many empty lines, and items with larger line numbers still extend
// the list.
lineCount = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
for (int index = 0; index < lineCount; index++)
{
lines.Add("");
}
reader.Skip();
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
// A separator goes before every line but the first.
for (int index = 0; index < lines.Count; index++)
{
if (index != 0)
{
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + TrimTrailingChar(lines[index], '\n'));
}
else
{
builder.Append(TrimTrailingChar(lines[index], '\n'));
}
}
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
return builder.ToString();
}

/// <summary>
/// Removes every trailing copy of the character, so "ab\n\n" becomes "ab"; an empty string is
/// returned unchanged.
/// </summary>
private string TrimTrailingChar(string text, char trailing)
{
while (text.Length > 0 && text[text.Length - 1] == trailing)
{
text = text.Substring(0, text.Length - 1);
}
return text;
}

/// <summary>
/// Uses the same indexed gather-and-join as ReadMultiLineText but without paragraphs or newline
/// trimming. A child with a third name writes its text into values[2] of the caller's array.
/// </summary>
private string ReadRichTextRuns(XmlTextReader reader, string[] values)
{
int key = 4;
var builder = new StringBuilder(50);
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
reader.Read();
int runCount = 0;
var runs = new List<string>(5);
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != XmlNodeType.Element)
{
reader.Skip();
continue;
}
if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string text = null;
int index = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
reader.Read();
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
{
text = reader.ReadElementString();
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
// The list grows the same way as in ReadMultiLineText, so runs[index] always exists below.
if (index >= runs.Count)
{
for (int last = runs.Count - 1; last < index; last++)
{
runs.Add("");
}
}
// An item with no text child leaves a null slot, which Append and string concatenation treat as
// empty.
runs[index] = text;
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
values[2] = reader.ReadElementString();
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
runCount = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
for (int index = 0; index < runCount; index++)
{
runs.Add("");
}
reader.Skip();
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
for (int index = 0; index < runs.Count; index++)
{
if (index != 0)
{
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + runs[index]);
}
else
{
builder.Append(runs[index]);
}
}
builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
return builder.ToString();
}

private void ReadStyleElement(XmlTextReader reader, CellEntry cell)
{
int key = 18;
// The shape is filled by each recognised child and is added to the cell's style list only after
// the end element has been read.
SpreadsheetShape shape = new SpreadsheetShape(cell);
reader.Read();
while (reader.NodeType != XmlNodeType.EndElement)
{
reader.MoveToContent();
if (reader.NodeType != XmlNodeType.Element)
{
reader.Skip();
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
shape.SetCaption(reader.ReadElementString());
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
{
ReadSectionBody(reader, shape.GetConnector());
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string style = ReadStringValue(reader);
// When ReadStringValue gives null, the shape keeps its current setting; the same holds for each
// branch below.
if (style != null)
{
shape.SetStyle(EnumTextConverter2.ParseStyle2(style));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string level = ReadStringValue(reader);
if (level != null)
{
shape.SetLevel(EnumTextConverter2.ParseInt(level));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string depth = ReadStringValue(reader);
if (depth != null)
{
shape.ApplyDepth(EnumTextConverter2.ParseInt(depth));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string spacing = ReadStringValue(reader);
if (spacing != null)
{
shape.SetSpacing(EnumTextConverter2.ParseDouble(spacing));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string ratio = ReadStringValue(reader);
if (ratio != null)
{
shape.ApplyRatio(EnumTextConverter2.ParseDouble(ratio));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string offset = ReadStringValue(reader);
if (offset != null)
{
shape.SetOffset(EnumTextConverter2.ParseDouble(offset));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string drawn = ReadStringValue(reader);
if (drawn != null)
{
// Any value other than the looked-up string sets the flag to true.
shape.SetIsDrawn(!(drawn == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
string visible = ReadStringValue(reader);
if (visible != null)
{
// Like the drawn flag, only an exact match with the looked-up string makes the shape invisible.
shape.SetIsVisible(!(visible == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
}
}
else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
{
ReadSheetProperties(reader, shape.EnsureShapeData());
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
cell.StyleList().AddEntry(shape);
}
}
