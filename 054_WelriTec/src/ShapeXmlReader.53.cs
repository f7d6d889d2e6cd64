/*
 * Copies section layout from XML attributes into a WelriTec.Section's PageSetup and Columns:
 * border placement, column layout, margins, page size, orientation and section break type. Lengths
 * arrive as whole-number strings in twentieths of a point and are divided by 20, so "1440" becomes
 * 72. Each reader method expects the XmlReader to already sit on the element whose attributes it
 * reads. Where an attribute is missing, most setters are skipped and the section keeps its current
 * value.
 */
using System;
using System.Drawing;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;

internal partial class ShapeXmlReader : IDisposable
{
private void ReadPageBorders(XmlReader reader, WelriTec.Section section)
{
string attribute = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
if (attribute != null)
{
// Any present value other than this one falls to Text.
if (attribute == ClipboardData.b("", 16))
{
section.PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
}
else
{
section.PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.Text;
}
}
string attribute2 = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
if (attribute2 != null)
{
// Only two values are recognised; every other present value, including an unknown one, becomes
// AllPages.
if (attribute2 == ClipboardData.b("", 16))
{
section.PageSetup.PageBordersApplyType = PageBordersApplyType.FirstPage;
}
else if (attribute2 == ClipboardData.b("", 16))
{
section.PageSetup.PageBordersApplyType = PageBordersApplyType.AllExceptFirstPage;
}
else
{
section.PageSetup.PageBordersApplyType = PageBordersApplyType.AllPages;
}
}
string attribute3 = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
// IsFrontPageBorder is only ever cleared here, never set to true.
if (attribute3 == ClipboardData.b("", 16))
{
section.PageSetup.IsFrontPageBorder = false;
}
this.ReadObjectBorders(reader, section);
}

private void ReadColumns(XmlReader reader, WelriTec.Section section)
{
string attribute = reader.GetAttribute(ClipboardData.b("", 0), ClipboardData.b("", 0));
// ColumnsLineBetween is only switched on, never reset to false.
if (attribute != null && attribute == ClipboardData.b("", 0))
{
section.PageSetup.ColumnsLineBetween = true;
}
// Equal-width layout computes every column from the page; otherwise each column is read from its
// own child element.
if (IsEqualColumnWidth(reader))
{
section.Columns.OwnerSection.PageSetup.EqualColumnWidth = true;
ReadColumnDefinitions(reader, section);
return;
}
section.Columns.OwnerSection.PageSetup.EqualColumnWidth = false;
this.ReadColumn(reader, section);
}

private bool IsEqualColumnWidth(XmlReader reader)
{
int key = 17;
// A missing attribute gives null, which is not equal to the value, so the layout counts as
// equal-width.
return !(reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key)) == ClipboardData.b("", key));
}

private void ReadColumnDefinitions(XmlReader reader, WelriTec.Section section)
{
SizeF pageSize = section.PageSetup.PageSize;
// Page width and margins are scaled to twentieths so they match the unscaled spacing attribute.
float pageWidth = pageSize.Width * 20f;
float leftMargin = section.PageSetup.Margins.Left * 20f;
float rightMargin = section.PageSetup.Margins.Right * 20f;
float spacing = 0f;
float columnWidth = 0f;
int columnCount = 1;
int key = 7;
if (reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key)) != null)
{
columnCount = int.Parse(reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key)));
}
if (reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key)) != null)
{
spacing = float.Parse(reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key)));
}
// Spacing is multiplied by the full column count. Example: width 612, margins 72 each, count 2,
// spacing 720 gives (12240 - 1440 - 1440 - 1440 - 1) / 2 = 3959.5, stored as 197.975 points.
columnWidth = (pageWidth - leftMargin - rightMargin - spacing * columnCount - 1f) / columnCount;
// A count of zero or less adds no columns.
for (int i = 0; i < columnCount; i++)
{
Column column = new Column(this.document);
column.Space = spacing / 20f;
column.Width = columnWidth / 20f;
section.Columns.Add(column);
}
}

private void ReadColumn(XmlReader reader, WelriTec.Section section)
{
string elementName = reader.LocalName;
reader.Read();
this.SkipWhitespace(reader);
// Stops when the reader reaches another node with the starting element's local name, which is
// normally its end tag.
while (reader.LocalName != elementName)
{
if (reader.LocalName != null && reader.LocalName == ClipboardData.b("", 8))
{
// float.MaxValue marks a missing attribute so the column keeps its constructor default; present
// values go through int.Parse, so a decimal string throws.
float space = float.MaxValue;
if (reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8)) != null)
{
space = int.Parse(reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8)));
}
float width = float.MaxValue;
if (reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8)) != null)
{
width = int.Parse(reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8)));
}
Column column = new Column(this.document);
if (space != float.MaxValue)
{
column.Space = space / 20f;
}
if (width != float.MaxValue)
{
column.Width = width / 20f;
}
section.Columns.Add(column);
}
reader.Read();
this.SkipWhitespace(reader);
}
}

private void ReadPageMargins(XmlReader reader, WelriTec.Section section)
{
float top = this.ReadLength(reader, ClipboardData.b("", 7));
// ReadLength returns float.MinValue for a missing margin, which leaves that margin unchanged.
if (top != float.MinValue)
{
section.PageSetup.Margins.Top = top;
}
float right = this.ReadLength(reader, ClipboardData.b("", 7));
if (right != float.MinValue)
{
section.PageSetup.Margins.Right = right;
}
float bottom = this.ReadLength(reader, ClipboardData.b("", 7));
if (bottom != float.MinValue)
{
section.PageSetup.Margins.Bottom = bottom;
}
float left = this.ReadLength(reader, ClipboardData.b("", 7));
if (left != float.MinValue)
{
section.PageSetup.Margins.Left = left;
}
float gutter = this.ReadLength(reader, ClipboardData.b("", 7));
if (gutter != float.MinValue)
{
section.PageSetup.Margins.Gutter = gutter;
this.fontSize = gutter;
}
float footerDistance = this.ReadLength(reader, ClipboardData.b("", 7));
float headerDistance = this.ReadLength(reader, ClipboardData.b("", 7));
// These two use -1 as the missing marker instead of float.MinValue, matching ReadLength's
// special-case names.
if (footerDistance != -1f)
{
section.PageSetup.FooterDistance = footerDistance;
}
if (headerDistance != -1f)
{
section.PageSetup.HeaderDistance = headerDistance;
}
}

private float ReadLength(XmlReader reader, string name)
{
float defaultValue;
if (name == ClipboardData.b("", 15) || name == ClipboardData.b("", 15))
{
defaultValue = -1f;
}
else
{
defaultValue = 0f;
}
string attribute = reader.GetAttribute(name, ClipboardData.b("", 15));
// Empty and missing attributes are treated the same.
if (!string.IsNullOrEmpty(attribute))
{
return float.Parse(attribute) / 20f;
}
// Only the two special names fall through to return -1; every other missing name returns
// float.MinValue.
if (defaultValue != -1f)
{
return float.MinValue;
}
return defaultValue;
}

private void ReadPageSize(XmlReader reader, WelriTec.Section section)
{
// Both dimensions are required; a missing attribute makes float.Parse throw.
float height = float.Parse(reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17))) / 20f;
float width = float.Parse(reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17))) / 20f;
section.PageSetup.PageSize = new SizeF(width, height);
string attribute = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
// Only an exact match selects Landscape; missing or other values give Portrait.
section.PageSetup.Orientation = ((attribute == ClipboardData.b("", 17)) ? PageOrientation.Landscape : PageOrientation.Portrait);
}

private void SetSectionBreak(WelriTec.Section section, string breakType)
{
if (breakType == ClipboardData.b("", 16))
{
section.BreakCode = SectionBreakType.NewColumn;
}
else if (breakType == ClipboardData.b("", 16))
{
section.BreakCode = SectionBreakType.NewPage;
}
else if (breakType == ClipboardData.b("", 16))
{
section.BreakCode = SectionBreakType.EvenPage;
}
else if (breakType == ClipboardData.b("", 16))
{
section.BreakCode = SectionBreakType.Oddpage;
}
else
{
// Unrecognised and null break types both become NoBreak.
section.BreakCode = SectionBreakType.NoBreak;
}
}
}
