/*
 * Works out which cells a formatting entry covers and applies or clears a style on them.
 * BuildGeometry reads the cursor's current shape, operation and region, then asks
 * CollectCoordinates for a list of [row, column] pairs. CollectCoordinates picks cells by area
 * type and flags, using the sheet's bounds, its data-start row and column, and its data and page
 * field counts. The field-based cases hand the same list to AddFieldCoordinates and
 * CollectLayoutCoordinates, which append to it.
 */
using System.Collections;

internal partial class FormulaEvaluator4
{
private void BuildGeometry(EntryCursor cursor)
{
SheetShape source = cursor.Current();
int operation = cursor.Operation;
System.Collections.ArrayList coordinates = CollectCoordinates(cursor.Region);
for (int index = 0; index < coordinates.Count; index++)
{
Cell3 cell = sheet.Owner.Book.GetCells().GetCell(((int[])coordinates[index])[0], ((int[])coordinates[index])[1], false);
// Operation 1 merges the source shape into each cell's style, operation 0 resets each cell to a
// fresh shape, and any other value leaves the cells unchanged.
if (operation == 1)
{
SheetShape style = new SheetShape(sheet.Owner.Book.GetStyleOwner());
// The cell's own node is copied first, so its existing settings are kept and the source is layered
// over them. When source is null the cell simply gets a copy of its own node.
style.CopyFrom(cell.BuildNode());
if (source != null)
{
RecordCopier.CopyRecordStyle(style, source);
}
cell.ResolveIndex(style);
}
else if (operation == 0)
{
cell.ResolveIndex(new SheetShape(sheet.Owner.Book.GetStyleOwner()));
}
}
}

private System.Collections.ArrayList CollectCoordinates(BorderSettings settings)
{
System.Collections.ArrayList coordinates = new System.Collections.ArrayList();
if (settings.GetAreaType() == 6)
{
if (settings.IsPartial())
{
// A ColumnStart of 255 picks only the last column instead of a range.
if (settings.ColumnStart == 255)
{
coordinates.Add(new int[] { sheet.FirstRow, sheet.LastColumn });
}
else
{
for (int column = settings.ColumnStart; column <= settings.ColumnEnd; column++)
{
// Columns are offset past the data fields. For example, DataFirstColumn 3 with 2 data fields and
// columns 0..1 gives sheet columns 5 and 6.
coordinates.Add(new int[] { sheet.FirstRow, sheet.DataFirstColumn + sheet.GetDataFields().GetCount() + column });
}
}
}
else
{
for (int column = sheet.DataFirstColumn + sheet.GetDataFields().GetCount(); column <= sheet.LastColumn; column++)
{
coordinates.Add(new int[] { sheet.FirstRow, column });
}
}
}
else if (settings.GetAreaType() == 5)
{
if (settings.GetAxis() == 1)
{
// A cell is added only when the target column lies left of the data area; otherwise this case adds
// nothing.
if (sheet.FirstColumn + settings.Position < sheet.DataFirstColumn)
{
coordinates.Add(new int[] { sheet.DataFirstRow - 1, sheet.FirstColumn + settings.Position });
}
}
else if (settings.GetAxis() == 2)
{
coordinates.Add(new int[] { sheet.FirstRow, sheet.DataFirstColumn + settings.Position });
}
else if (settings.GetAxis() == 4)
{
// The row counts up from above the page fields. For example, FirstRow 10, 3 page fields and
// Position 0 give row 6.
coordinates.Add(new int[] { sheet.FirstRow - 1 - sheet.GetPageFields().GetCount() + settings.Position, sheet.FirstColumn });
}
}
else if (settings.GetAreaType() == 4)
{
if (settings.IsPartial())
{
// Rows and columns are gathered separately and then crossed row by row, so 2 rows and 3 columns
// yield 6 pairs.
System.Collections.ArrayList columns = new System.Collections.ArrayList();
System.Collections.ArrayList rows = new System.Collections.ArrayList();
if (settings.ColumnStart == 255)
{
columns.Add(sheet.DataFirstColumn - 1);
}
else
{
for (int column = settings.ColumnStart; column <= settings.ColumnEnd; column++)
{
columns.Add(sheet.FirstColumn + column);
}
}
if (settings.RowStart == 255)
{
rows.Add(sheet.DataFirstRow - 2);
}
else
{
for (int row = settings.RowStart; row <= settings.RowEnd; row++)
{
rows.Add(sheet.FirstRow + row);
}
}
for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
{
for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
{
coordinates.Add(new int[] { (int)rows[rowIndex], (int)columns[columnIndex] });
}
}
}
else
{
for (int row = sheet.FirstRow; row <= sheet.DataFirstRow - 2; row++)
{
for (int column = sheet.FirstColumn; column <= sheet.DataFirstColumn - 1; column++)
{
coordinates.Add(new int[] { row, column });
}
}
}
}
else if (settings.GetAreaType() == 3)
{
if (sheet.GetPageFields().GetCount() > 0)
{
// Page-field rows sit above FirstRow - 1 and span two columns. For example, FirstRow 10 with 2
// page fields adds rows 7 and 8.
for (int row = sheet.FirstRow - 1 - sheet.GetPageFields().GetCount(); row < sheet.FirstRow - 1; row++)
{
for (int column = sheet.FirstColumn; column <= sheet.FirstColumn + 1; column++)
{
coordinates.Add(new int[] { row, column });
}
}
}
for (int row = sheet.FirstRow; row <= sheet.LastRow; row++)
{
for (int column = sheet.FirstColumn; column <= sheet.LastColumn; column++)
{
coordinates.Add(new int[] { row, column });
}
}
}
else if (settings.IsTotalColumn() || settings.IsTotalRow())
{
// The combined case is tested first, because the row-only branch below would otherwise catch it.
if (settings.IsTotalRow() && settings.IsTotalColumn())
{
AddFieldCoordinates(settings.Field, coordinates, settings, true, true);
}
else if (settings.IsTotalRow())
{
if (settings.IsSubtotal())
{
AddFieldCoordinates(settings.Field, coordinates, settings, true, false);
}
else if (settings.IsHeader())
{
AddFieldCoordinates(settings.Field, coordinates, settings, true);
}
else
{
for (int column = sheet.FirstColumn; column <= sheet.LastColumn; column++)
{
coordinates.Add(new int[] { sheet.LastRow, column });
}
}
}
else if (settings.IsTotalColumn())
{
if (settings.IsSubtotal())
{
AddFieldCoordinates(settings.Field, coordinates, settings, false, true);
}
else if (settings.IsHeader())
{
AddFieldCoordinates(settings.Field, coordinates, settings, false);
}
else
{
for (int row = sheet.FirstRow; row <= sheet.LastRow; row++)
{
coordinates.Add(new int[] { row, sheet.LastColumn });
}
}
}
}
else if (settings.IsSubtotal())
{
CollectLayoutCoordinates(settings.Field, coordinates, settings.IsCompact);
}
else if (settings.IsHeader())
{
AddFieldCoordinates(settings.Field, coordinates, settings);
}
else
{
// The fallback appends field cells and then layout cells to the same list. Nothing removes pairs
// that appear twice.
AddFieldCoordinates(settings.Field, coordinates, settings);
CollectLayoutCoordinates(settings.Field, coordinates, settings.IsCompact);
}
return coordinates;
}
}
