/*
 * Builds table row and cell markup as strings. BuildRowMarkup writes the row-level entries,
 * borders and paddings, then calls BuildCellMarkup for each cell; BuildCellMarkup uses
 * BuildCellBordersMarkup, and BuildBordersMarkup writes the row borders. Lengths are multiplied by
 * 20 and rounded to int. The field paragraphIndex is shared state: the row builder seeds it, each
 * cell call adds its own width and writes the running total, and the row builder resets it to zero
 * afterwards. WriteCellItems writes a cell's body items and then appends closing text to
 * HeaderBuilder().
 */
using System;
using WelriTec;
using WelriTec.Documents;
using RowFormat = WelriTec.Formatting.RowFormat;
using CellFormat = WelriTec.Formatting.CellFormat;
using Borders = WelriTec.Documents.Borders;
using Color = System.Drawing.Color;

internal partial class RtfWriter : DocumentWriterBase
{
private string BuildRowMarkup(RowFormat RowFromat)
{
// val is passed unchanged to every BookmarkStart.b call in this method.
int val = 8;
TextBuilder settings = new TextBuilder();
TableRow row = RowFromat.OwnerRow;
settings.Append(Separator + BookmarkStart.b("", val));

// Only the table's last row gets this extra entry, and a row with no owner table skips it.
if (row != null && row.OwnerTable != null && row == row.OwnerTable.LastRow)
{
settings.Append(Separator + BookmarkStart.b("", val));
}

if (row != null && row.IsHeader)
{
settings.Append(Separator + BookmarkStart.b("", val));
}

if (RowFromat.LeftIndent != 0f)
{
// Example: a LeftIndent of 12.5 gives 250 after rounding, and 250 - 108 = 142 is appended.
int leftMarginTwp = (int)Math.Round(RowFromat.LeftIndent * 20f);
int leftMargin = leftMarginTwp - 108;
settings.Append(Separator + BookmarkStart.b("", val) + leftMargin.ToString());
}

// -1 is treated as the not-set value. When spacing is set, the same rounded value is appended four
// times (2 gives 40), and then four entries follow with no value. The single entry for a positive
// indent is written only when spacing is not set.
if (RowFromat.CellSpacing != -1f)
{
int cellSpaceVal = (int)Math.Round(RowFromat.CellSpacing * 20f);
string CellSpaceString = cellSpaceVal.ToString();
settings.Append(Separator + BookmarkStart.b("", val) + CellSpaceString);
settings.Append(Separator + BookmarkStart.b("", val) + CellSpaceString);
settings.Append(Separator + BookmarkStart.b("", val) + CellSpaceString);
settings.Append(Separator + BookmarkStart.b("", val) + CellSpaceString);
string[] cellSpace = new string[] { Separator, BookmarkStart.b("", val), Separator, BookmarkStart.b("", val), Separator, BookmarkStart.b("", val), Separator, BookmarkStart.b("", val) };
settings.Append(string.Concat(cellSpace));
}
else if (RowFromat.LeftIndent > 0f)
{
settings.Append(Separator + BookmarkStart.b("", val));
}

if (RowFromat.Height != 0f)
{
int rowHeightTwp = (int)Math.Round(row.Height * 20f);
settings.Append(Separator + BookmarkStart.b("", val) + rowHeightTwp.ToString());
}

// Width entries are written only for rows that are not auto-resized and that belong to a table.
if (!RowFromat.IsAutoResized && row != null && row.OwnerTable != null)
{
int gridWidth = 0;
if (row.OwnerTable.TableGrid.Count > 0 && row.OwnerTable.DocxTableFormat.HasFormat)
{
// The last grid entry is taken as the width and truncated to int.
gridWidth = (int)row.OwnerTable.TableGrid[row.OwnerTable.TableGrid.Count - 1];
settings.Append(Separator + BookmarkStart.b("", val) + gridWidth.ToString());
settings.Append(Separator + BookmarkStart.b("", val));
}
else
{
WidthType type = row.OwnerTable.PreferredWidth.Type;
switch (type)
{
case WidthType.None:
settings.Append(Separator + BookmarkStart.b("", val));
settings.Append(Separator + BookmarkStart.b("", val));
break;
case WidthType.Auto:
settings.Append(Separator + BookmarkStart.b("", val));
settings.Append(Separator + BookmarkStart.b("", val));
break;
case WidthType.Percentage:
// Example: a Value of 100 gives 5000.
int percentWidth = row.OwnerTable.PreferredWidth.Value * 50;
settings.Append(Separator + BookmarkStart.b("", val) + percentWidth.ToString());
settings.Append(Separator + BookmarkStart.b("", val));
break;
case WidthType.Twip:
// Twip values are written unchanged, and width types not listed in this switch add nothing.
short preferredtablewidth = row.OwnerTable.PreferredWidth.Value;
settings.Append(Separator + BookmarkStart.b("", val) + preferredtablewidth.ToString());
settings.Append(Separator + BookmarkStart.b("", val));
break;
}
}
}

if (row != null)
{
settings.Append(BuildCharacterStyle(row.CharacterFormat));
}

if (RowFromat.HorizontalAlignment == RowAlignment.Right)
{
settings.Append(Separator + BookmarkStart.b("", val));
}
else if (RowFromat.HorizontalAlignment == RowAlignment.Center)
{
settings.Append(Separator + BookmarkStart.b("", val));
}
else
{
settings.Append(Separator + BookmarkStart.b("", val));
}

Borders borders = RowFromat.Borders;
// Row borders that are empty and still default give way to the table's borders when the table has
// any.
if (RowFromat.Borders.NoBorder && RowFromat.Borders.IsDefault && !row.OwnerTable.TableFormat.Borders.NoBorder)
{
borders = row.OwnerTable.TableFormat.Borders;
}
settings.Append(BuildBordersMarkup(borders));

if (!RowFromat.Paddings.IsDefault)
{
settings.Append(WritePaddings(RowFromat.Paddings, true));
}

// Seeds paragraphIndex for the cell loop. With no left indent and a known section, it starts from
// the section's right margin times 20; otherwise it starts from the left indent times 20.
Section section = FindOwnerSection(row);
if (section != null && RowFromat.LeftIndent == 0f)
{
paragraphIndex = (int)Math.Round(section.PageSetup.Margins.Right * 20f);
}
else
{
paragraphIndex = (int)Math.Round(RowFromat.LeftIndent * 20f);
}

if (row != null)
{
int j = row.Cells.Count;
// Each usable cell goes on its own line. Cells that are null or lack a CellFormat are skipped and
// do not advance paragraphIndex.
for (int k = 0; k < j; k++)
{
TableCell cell = row.Cells[k];
if (cell != null && cell.CellFormat != null)
{
settings.Append(Environment.NewLine);
settings.Append(BuildCellMarkup(cell.CellFormat));
}
}
}

// Reset so the next row starts from a fresh offset.
paragraphIndex = 0;
settings.Append(Environment.NewLine);
return settings.ToString();
}

private string BuildCellMarkup(CellFormat CellFormat)
{
int LeftIndent = 1;
TextBuilder settings = new TextBuilder();
TableCell cell = CellFormat.OwnerBase as TableCell;
TableRow row = cell.OwnerRow;
RowFormat rowFormat = row.RowFormat;

// A merge start and a merge continuation each add one entry, and unmerged cells add nothing here.
if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
}
else if (cell.CellFormat.HorizontalMerge == CellMerge.Continue)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
}

// Vertical alignment is written in all three branches, after the merge entry when there is one.
if (cell.CellFormat.VerticalMerge == CellMerge.Start)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
settings.Append(WriteVerticalAlignment(cell.CellFormat.VerticalAlignment));
}
else if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
settings.Append(WriteVerticalAlignment(CellFormat.VerticalAlignment));
}
else
{
settings.Append(WriteVerticalAlignment(CellFormat.VerticalAlignment));
}

// Uses the same row-to-table border fallback as BuildRowMarkup, and the result serves as the
// backup border set.
Borders Borders = rowFormat.Borders;
if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !row.OwnerTable.TableFormat.Borders.NoBorder)
{
Borders = row.OwnerTable.TableFormat.Borders;
}

// Cell borders that are set are written with the row or table borders as backup. Otherwise the row
// or table borders are written with no backup.
if (!CellFormat.Borders.NoBorder)
{
settings.Append(BuildCellBordersMarkup(cell, CellFormat.Borders, Borders));
}
else
{
settings.Append(BuildCellBordersMarkup(cell, Borders, null));
}

Color color = CellFormat.BackColor;
// An empty color writes no background entry.
if (!color.IsEmpty)
{
settings.Append(FormatColorReference(CellFormat.BackColor, Separator + BookmarkStart.b("", LeftIndent)));
}

// Adds this cell's width to the running offset. Example: starting at 1440 with widths 100 and 50,
// this writes 2000 then 3440 for the first cell, and 1000 then 4440 for the second.
paragraphIndex += (int)Math.Round(cell.Width * 20f);
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
settings.Append((int)Math.Round(cell.Width * 20f));
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
settings.Append(paragraphIndex);

if (CellFormat.FitText)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
}

if (!CellFormat.TextWrap)
{
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
}

if (!CellFormat.Paddings.IsDefault)
{
WritePaddings(CellFormat.Paddings, false);
}

return settings.ToString();
}

private string BuildBordersMarkup(Borders Borders)
{
// Writes six sides in a fixed order (top, bottom, left, right, then inner horizontal and
// vertical), each after its own leading entry.
int LeftIndent1 = 14;
TextBuilder settings = new TextBuilder();
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Top, true));
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Bottom, true));
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Left, true));
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Right, true));
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Horizontal, true));
settings.Append(Separator + BookmarkStart.b("", LeftIndent1));
settings.Append(WriteBorder(Borders.Vertical, true));
return settings.ToString();
}

private string BuildCellBordersMarkup(TableCell cell, Borders cellBorders, Borders tableBorders)
{
int LeftIndent = 14;
TextBuilder settings = new TextBuilder();

// Each side is handled in order: top, bottom, left, right. When ShouldWriteBorder allows it and
// the cell side has no style, the row's inner horizontal border is used for top and bottom, or its
// vertical border for left and right. Otherwise a styled cell side is written, or else the backup
// side if one is given. When none of these apply, only the leading entry remains.
settings.Append(Separator + BookmarkStart.b("", LeftIndent));
if (ShouldWriteBorder(cell, BorderType.Top) && cellBorders.Top.HasNoneStyle)
{
settings.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
}
else if (!cellBorders.Top.HasNoneStyle)
{
settings.Append(WriteBorder(cellBorders.Top, true));
}
else if (tableBorders != null)
{
settings.Append(WriteBorder(tableBorders.Top, true));
}

settings.Append(Separator + BookmarkStart.b("", LeftIndent));
if (ShouldWriteBorder(cell, BorderType.Bottom) && cellBorders.Bottom.HasNoneStyle)
{
settings.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
}
else if (!cellBorders.Bottom.HasNoneStyle)
{
settings.Append(WriteBorder(cellBorders.Bottom, true));
}
else if (tableBorders != null)
{
settings.Append(WriteBorder(tableBorders.Bottom, true));
}

settings.Append(Separator + BookmarkStart.b("", LeftIndent));
if (ShouldWriteBorder(cell, BorderType.Left) && cellBorders.Left.HasNoneStyle)
{
settings.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Vertical, true));
}
else if (!cellBorders.Left.HasNoneStyle)
{
settings.Append(WriteBorder(cellBorders.Left, true));
}
else if (tableBorders != null)
{
settings.Append(WriteBorder(tableBorders.Left, true));
}

settings.Append(Separator + BookmarkStart.b("", LeftIndent));
if (ShouldWriteBorder(cell, BorderType.Right) && cellBorders.Right.HasNoneStyle)
{
settings.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Vertical, true));
}
else if (!cellBorders.Right.HasNoneStyle)
{
settings.Append(WriteBorder(cellBorders.Right, true));
}
else if (tableBorders != null)
{
settings.Append(WriteBorder(tableBorders.Right, true));
}

return settings.ToString();
}

private void WriteCellItems(TableCell TableCells)
{
int val = 17;
// The cell's items go out through WriteBody before the closing entries, and the closing text
// always ends with a newline.
WriteBody(TableCells.Items);
if (nestingDepth > 1)
{
HeaderBuilder().Append(BookmarkStart.b("", val) + Separator + BookmarkStart.b("", val));
}
else
{
HeaderBuilder().Append(BookmarkStart.b("", val) + Separator + BookmarkStart.b("", val));
}
HeaderBuilder().Append(Environment.NewLine);
}
}
