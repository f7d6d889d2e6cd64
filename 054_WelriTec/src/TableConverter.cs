/*
 * Turns a document table into output by walking it in table, row and cell steps that must come in
 * pairs. ConvertTable and EndTable bracket a table, ConvertRow and WriteRowProperties bracket a
 * row, and WriteCellProperties and ConvertCell bracket a cell. Per-table state is an spr11920
 * object kept on tableStack, and CurrentTable reads the top entry, so ConvertTable must run before
 * any row or cell handler for that table. Work is split between a block guarded by context.ztc(),
 * which writes through the exporter, and a block guarded by context.ztd(). Both blocks draw names
 * from the Next* counters that live on the shared context.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
internal class TableConverter
{
/// <summary>
/// Count of grid columns written in the current row. ConvertRow sets it to 0, and cells and merged
/// continuations raise it. WriteRowProperties checks whether it is still 0.
/// </summary>
private int columnIndex;
private readonly DocumentContext3 context;
private readonly DocumentExporter exporter;
/// <summary>
/// Holds the outer row's columnIndex while a nested table is handled. ConvertTable pushes and
/// EndTable pops under the same test: ztd is true and the table's first non-markup descendant is a
/// TableCell.
/// </summary>
private readonly Stack columnIndexStack = new Stack();
private readonly Stack tableStack = new Stack();
/// <summary>
/// Caches one spr11920 per table, so a table visited again reuses the same object instead of
/// building a new one.
/// </summary>
private Hashtable tableInfos = new Hashtable();
internal TableConverter(DocumentContext3 documentContext)
{
context = documentContext;
exporter = new DocumentExporter(context);
}
internal WriteResult ConvertTable(WelriTec.Table table)
{
int key = 4;
table.ApplyStyle();
// In Comment mode nothing is written, but ApplyStyle above has already run.
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
ContentWriter2 writer = context.zta();
// A table with no children is passed to zst and returned as SkipThisNode before anything is
// pushed, so its children are never visited.
if (!table.HasChildElements)
{
context.zst(table, (WelriTec.Section)null);
return WriteResult.SkipThisNode;
}
spr11920 tableInfo = null;
if (tableInfos.ContainsKey(table))
{
tableInfo = tableInfos[table] as spr11920;
}
else
{
tableInfo = new spr11920(table, true, false, false);
tableInfos.Add(table, tableInfo);
}
// The push comes before the skip check, so the Pop in EndTable, which always runs outside Comment
// mode, stays balanced for skipped tables too.
tableStack.Push(tableInfo);
if (IsTableSkipped(table))
{
return WriteResult.Continue;
}
CurrentTable.abvl();
int[] columnWidths = CurrentTable.abvr();
if (context.ztc())
{
exporter.WriteKeyValue(NextStyleId(), WelriTec.BookmarkStart.b("", key));
exporter.WriteToggle(false, true);
writer.jii(WelriTec.BookmarkStart.b("", key));
writer.pwl(WelriTec.BookmarkStart.b("", key), DocEnumConverter2.FormatTableAlignment((WelriTec.Fields.Shape.TableAlignment)table.TableFormat.dck(4010)));
// Picks one of three width forms. Point passes vqf() through nua, Percentage divides vqb() by 100
// (5000 gives 50), and any other type writes a fixed pair.
if (CurrentTable.abvs().PreferredTableWidth.vqc() == WidthType2.Point)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), UnitConverter3.nua(CurrentTable.abvs().PreferredTableWidth.vqf()));
}
else if (CurrentTable.abvs().PreferredTableWidth.vqc() == WidthType2.Percentage)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), string.Format(WelriTec.BookmarkStart.b("", key), CurrentTable.abvs().PreferredTableWidth.vqb() / 100f));
}
else
{
writer.pwl(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
}
writer.pwl(WelriTec.BookmarkStart.b("", key), GetTableIndent());
// A null from dcj(4380) means the first row has no value here and nothing is written. Otherwise
// the bool picks one of two strings.
object rowFlag = table.FirstRow.RowFormat.dcj(4380);
if (rowFlag != null)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), (bool)rowFlag ? WelriTec.BookmarkStart.b("", key) : WelriTec.BookmarkStart.b("", key));
}
writer.jik(WelriTec.BookmarkStart.b("", key));
writer.jik(WelriTec.BookmarkStart.b("", key));
// Writes one entry per column, and each width is divided by 20 before nua, so 1440 becomes 72. A
// Fixed layout adds one more pair per column.
for (int i = 0; i < columnWidths.Length; i++)
{
exporter.WriteKeyValue(NextRelationId(), WelriTec.BookmarkStart.b("", key));
writer.jii(WelriTec.BookmarkStart.b("", key));
writer.pwl(WelriTec.BookmarkStart.b("", key), UnitConverter3.nua(columnWidths[i] / 20f));
if (table.TableFormat.LayoutType == WelriTec.Documents.LayoutType.Fixed)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
}
writer.jij();
writer.jik(WelriTec.BookmarkStart.b("", key));
}
}
if (!context.ztd())
{
return WriteResult.Continue;
}
if (table.FirstNonMarkupDescendant.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell)
{
columnIndexStack.Push(columnIndex);
}
writer.jii(WelriTec.BookmarkStart.b("", key));
writer.pwl(WelriTec.BookmarkStart.b("", key), NextStyleId());
// NextRelationId is called once per column here and once per column in the ztc block. The counter
// therefore moves by the column count in each block.
for (int i = 0; i < columnWidths.Length; i++)
{
writer.pwg(WelriTec.BookmarkStart.b("", key), new object[] { WelriTec.BookmarkStart.b("", key), NextRelationId() });
}
return WriteResult.Continue;
}
internal WriteResult EndTable(WelriTec.Table table)
{
int key = 6;
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
if (!IsTableSkipped(table) && context.ztd())
{
context.zta().jik(WelriTec.BookmarkStart.b("", key));
if (table.FirstNonMarkupDescendant.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell)
{
columnIndex = (int)columnIndexStack.Pop();
}
}
tableStack.Pop();
context.zst(table, (WelriTec.Section)null);
return WriteResult.Continue;
}
internal WriteResult ConvertRow(WelriTec.TableRow row)
{
int key = 17;
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
// The reset comes before the skip check, so rows of skipped tables also start from 0.
columnIndex = 0;
ContentWriter2 writer = context.zta();
if (IsTableSkipped(row.OwnerTable))
{
return WriteResult.Continue;
}
CurrentTable.abvn();
if (context.ztc())
{
exporter.WriteKeyValue(NextTableName(), WelriTec.BookmarkStart.b("", key));
// The block opens when a height is stored (dcj(4120) is not null) with a non-Auto type, or when
// the row may not break across pages.
if ((row.RowFormat.dcj(4120) != null && row.RowFormat.HeightType != WelriTec.Documents.TableRowHeightType.Auto) || !row.RowFormat.IsBreakAcrossPages)
{
writer.jii(WelriTec.BookmarkStart.b("", key));
if (row.RowFormat.dcj(4120) != null)
{
if (row.RowFormat.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), UnitConverter3.nua(row.RowFormat.Height));
}
else if (row.RowFormat.HeightType == WelriTec.Documents.TableRowHeightType.AtLeast)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), UnitConverter3.nua(row.RowFormat.Height));
}
}
if (!row.RowFormat.IsBreakAcrossPages)
{
writer.pwl(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
}
writer.jik(WelriTec.BookmarkStart.b("", key));
}
writer.jik(WelriTec.BookmarkStart.b("", key));
}
if (!context.ztd())
{
return WriteResult.Continue;
}
// Rows whose Owner is not a Table get no opening here. WriteRowProperties makes the same check on
// OwnerBase before it closes.
if (!(row.Owner is WelriTec.Table))
{
return WriteResult.Continue;
}
// This extra jii for header rows matches the extra jik that WriteRowProperties writes when
// row.IsHeader is set.
if (row.RowFormat.IsHeader)
{
writer.jii(WelriTec.BookmarkStart.b("", key));
}
writer.jii(WelriTec.BookmarkStart.b("", key));
writer.pwl(WelriTec.BookmarkStart.b("", key), NextTableName());
return WriteResult.Continue;
}
internal WriteResult WriteRowProperties(WelriTec.TableRow row)
{
int key = 9;
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
ContentWriter2 writer = context.zta();
if (!IsTableSkipped(row.OwnerTable) && context.ztd())
{
// If no cell raised columnIndex in this row, abvt() placeholder jio calls are written instead.
if (columnIndex == 0)
{
for (int i = 0; i < CurrentTable.abvt(); i++)
{
writer.jio(WelriTec.BookmarkStart.b("", key));
}
}
if (row.OwnerBase is WelriTec.Table)
{
writer.jik(WelriTec.BookmarkStart.b("", key));
if (row.IsHeader)
{
writer.jik(WelriTec.BookmarkStart.b("", key));
}
}
}
// abvm and zst run even for skipped tables, so per-row state moves forward whatever is written.
CurrentTable.abvm();
context.zst(row, (WelriTec.Section)null);
return WriteResult.Continue;
}
internal WriteResult WriteCellProperties(WelriTec.TableCell cell)
{
int key = 16;
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
if (IsTableSkipped(cell.OwnerRow.OwnerTable))
{
return WriteResult.Continue;
}
ContentWriter2 writer = context.zta();
// A continuation of a horizontal or vertical merge gets no cell of its own. In None mode it is
// skipped. Otherwise it writes one jio per grid column it covers and raises columnIndex to match,
// so GridSpan 3 gives three jio and +3.
if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue || cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)
{
if (context.zte() == ExportMode.None)
{
return WriteResult.SkipThisNode;
}
writer.jio(WelriTec.BookmarkStart.b("", key));
columnIndex++;
if (cell.GridSpan > 1)
{
for (int i = 1; i < cell.GridSpan; i++)
{
writer.jio(WelriTec.BookmarkStart.b("", key));
columnIndex++;
}
}
return WriteResult.SkipThisNode;
}
if (context.ztc())
{
exporter.WriteKeyValue(NextCellName(), WelriTec.BookmarkStart.b("", key));
TableCellWriter cellWriter = new TableCellWriter(context);
cellWriter.WriteCellShading(cell);
writer.jik(WelriTec.BookmarkStart.b("", key));
}
if (!context.ztd())
{
return WriteResult.Continue;
}
// With no abvw() entry no cell is opened. ConvertCell checks the same value before its jik, so the
// pair stays balanced.
if (CurrentTable.abvw() == null)
{
return WriteResult.Continue;
}
writer.jii(WelriTec.BookmarkStart.b("", key));
columnIndex++;
string styleName = NextCellName();
writer.pwl(WelriTec.BookmarkStart.b("", key), styleName);
// The zyj and zyk values are written only when they are above 1.
if (CurrentTable.abvw().zyj() > 1)
{
writer.pwk(WelriTec.BookmarkStart.b("", key), CurrentTable.abvw().zyj());
}
if (CurrentTable.abvw().zyk() > 1)
{
writer.pwk(WelriTec.BookmarkStart.b("", key), CurrentTable.abvw().zyk());
}
return WriteResult.Continue;
}
internal WriteResult ConvertCell(WelriTec.TableCell cell)
{
int key = 13;
if (context.zte() == ExportMode.Comment)
{
return WriteResult.Continue;
}
ContentWriter2 writer = context.zta();
if (!IsTableSkipped(cell.OwnerRow.OwnerTable) && context.ztd())
{
if (CurrentTable.abvw() != null)
{
writer.jik(WelriTec.BookmarkStart.b("", key));
}
// A cell spanning GridSpanEx columns adds GridSpanEx-1 placeholders, so 3 gives 2.
if (cell.GridSpanEx > 1)
{
for (int i = 1; i < cell.GridSpanEx; i++)
{
writer.jio(WelriTec.BookmarkStart.b("", key));
}
}
}
CurrentTable.abvo();
context.zst(cell, (WelriTec.Section)null);
return WriteResult.Continue;
}
/// <summary>
/// Each Next* method reads a counter on the shared context, stores that value plus one, and formats
/// the new value. Names therefore keep rising across every converter that shares the context.
/// </summary>
internal string NextStyleId()
{
int key = 6;
DocumentContext3 current = context;
current.zts(current.ztr() + 1);
return string.Format(WelriTec.BookmarkStart.b("", key), context.ztr());
}
internal string NextRelationId()
{
int key = 4;
DocumentContext3 current = context;
current.ztu(current.ztt() + 1);
return string.Format(WelriTec.BookmarkStart.b("", key), context.ztt());
}
internal string NextTableName()
{
int key = 7;
DocumentContext3 current = context;
current.ztr(current.ztv() + 1);
return string.Format(WelriTec.BookmarkStart.b("", key), context.ztv());
}
internal string NextCellName()
{
int key = 16;
DocumentContext3 current = context;
current.__n6b86b273ff34fce19d6b804e(current.ztw() + 1);
return string.Format(WelriTec.BookmarkStart.b("", key), context.ztw());
}
/// <summary>
/// Center returns half of (abpl of the available width minus abvu), and Right returns the whole
/// difference. With 9000 and 6000 that gives 1500 and 3000. Any other alignment returns the
/// smallest LeftIndent over all rows.
/// </summary>
private string GetTableIndent()
{
WelriTec.Fields.Shape.TableAlignment alignment = (WelriTec.Fields.Shape.TableAlignment)CurrentTable.abvs().TableFormat.dck(4010);
switch (alignment)
{
case WelriTec.Fields.Shape.TableAlignment.Center:
return UnitConverter3.ntz((UnitConverter2.abpl(GetAvailableWidth()) - CurrentTable.abvu()) / 2);
case WelriTec.Fields.Shape.TableAlignment.Right:
return UnitConverter3.ntz(UnitConverter2.abpl(GetAvailableWidth()) - CurrentTable.abvu());
}
WelriTec.Table table = CurrentTable.abvs();
// Starts at int.MaxValue so that the first row's LeftIndent always replaces it.
float minIndent = int.MaxValue;
int index = 0;
WelriTec.TableRow row = table.Rows[index];
while (row != null && index < table.Rows.Count)
{
minIndent = Math.Min(row.RowFormat.LeftIndent, minIndent);
index++;
row = index < table.Rows.Count ? table.Rows[index] : null;
}
return UnitConverter3.nua(minIndent);
}
private double GetAvailableWidth()
{
WelriTec.Table table = CurrentTable.abvs();
// A table whose first non-markup descendant is a cell uses that cell's width minus its left and
// right paddings.
if (table.FirstNonMarkupDescendant.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell)
{
WelriTec.TableCell cell = (WelriTec.TableCell)(object)CurrentTable.abvs().FirstNonMarkupDescendant;
WelriTec.Formatting.CellFormat format = cell.CellFormat;
return format.CellWidth - format.Paddings.Left - format.Paddings.Right;
}
WelriTec.Section section = (WelriTec.Section)(object)table.apt(WelriTec.Documents.DocumentObjectType.Section);
// Walks back through earlier sections until one starts on a new page or there is none before it,
// and measures that section's page.
while (section.BreakCode != WelriTec.Documents.SectionBreakType.NewPage && section.PreviousSibling != null)
{
WelriTec.DocumentObject previous = (WelriTec.DocumentObject)(object)section.PreviousSibling;
if (previous is WelriTec.Section)
{
section = (WelriTec.Section)previous;
}
}
WelriTec.PageSetup pageSetup = section.PageSetup;
// Fixed defaults are used unless SectPr holds values 2280 and 2290, in which case the page's own
// margins replace them.
double leftMargin = UnitConverter3.nur(3d);
if (section.SectPr.HasValue(2280))
{
leftMargin = pageSetup.Margins.Left;
}
double rightMargin = UnitConverter3.nur(1.499);
if (section.SectPr.HasValue(2290))
{
rightMargin = pageSetup.Margins.Right;
}
SizeF pageSize = pageSetup.PageSize;
return pageSize.Width - leftMargin - rightMargin;
}
private bool IsTableSkipped(WelriTec.Table table)
{
bool isNested = DocumentContext3.zst(table);
// zub forces a skip. If ztb is false or zst reports false, the table is skipped outside Header and
// Footer modes, and also when zst reported true.
if (context.zub())
{
return true;
}
if (!context.ztb() || !isNested)
{
if (context.zte() != ExportMode.Header && context.zte() != ExportMode.Footer)
{
return true;
}
if (isNested)
{
return true;
}
}
// Otherwise a table is kept unless it sits in a ShapeObject, in which case IsDrawableShape
// decides.
if (!(table.ParentObject is WelriTec.Fields.ShapeObject))
{
return false;
}
return ShapeExporter.IsDrawableShape(table.ParentObject as WelriTec.Fields.ShapeObject);
}
/// <summary>
/// Peek throws InvalidOperationException when no table has been pushed, so row and cell handlers
/// rely on ConvertTable having run.
/// </summary>
private spr11920 CurrentTable
{
get
{
return tableStack.Peek() as spr11920;
}
}
}
