internal partial class SheetDataWriter : System.Collections.IEnumerable
{
/// <summary>
/// Copies a block of sheet cells into new rows of table. The sheet column at firstColumn plus an
/// offset fills the table column at that offset. The table's existing columns set both the width of
/// the block and the target type of each value.
/// </summary>
public void FillDataTable(System.Data.DataTable table, int firstRow, int firstColumn, int rowCount, bool hasHeaderRow, bool ignoreInvalidValues)
{
int columnCount = table.Columns.Count;
// An empty row count and a table with no columns are both rejected before any range check.
if(rowCount==0 || columnCount==0)
{
throw new System.ArgumentException(@"Datatable can not has 0 column.");
}
// The bounds check spans rowCount rows and columnCount columns, starting at firstRow and
// firstColumn.
SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, firstRow+rowCount-1, firstColumn+columnCount-1);
bool throwOnInvalid = !ignoreInvalidValues;
Track track = null;
// The header row renames table columns from the cells' display text, and a column whose header
// cell is missing keeps its name. firstRow then moves past the header: with firstRow 5 and
// rowCount 3, data comes from rows 6, 7 and 8.
if(hasHeaderRow)
{
track = this.GetCellStore().ttd(firstRow, true, false);
if(track!=null)
{
for(int headerIndex = 0; headerIndex<columnCount; headerIndex++)
{
System.Data.DataColumn headerColumn = table.Columns[headerIndex];
Cell3 headerCell = track.FindAt(headerIndex+firstColumn);
if(headerCell!=null)
{
headerColumn.ColumnName = headerCell.GetDisplayText();
}
}
}
firstRow++;
}
System.Data.DataRow dataRow;
Cell3 cell;
for(int rowIndex = firstRow; rowIndex<firstRow+rowCount; rowIndex++)
{
dataRow = table.NewRow();
track = this.GetCellStore().ttd(rowIndex, true, false);
// A row with no stored track creates no DataRow, so the table can receive fewer than rowCount
// rows.
if(track==null)
{
continue;
}
for(int columnIndex = firstColumn; columnIndex<firstColumn+columnCount; columnIndex++)
{
cell = track.FindAt(columnIndex);
// A missing cell leaves its field at the column default.
if(cell==null)
{
continue;
}
System.Data.DataColumn column = table.Columns[columnIndex-firstColumn];
// Blank cells never get a value. When throwOnInvalid is set, they raise only if the column
// disallows DBNull and its type is not DBNull.
if(cell.ValueType()==CellType2.Blank)
{
if(!column.AllowDBNull && System.Type.GetTypeCode(column.DataType)!=System.TypeCode.DBNull && throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"This column does not allow DBNull:"+cell.Address()+@".");
}
continue;
}
// The conversion is picked by the column's type code, not the cell's type. A type code not listed
// here leaves the field unset.
switch(System.Type.GetTypeCode(column.DataType))
{
case System.TypeCode.Boolean:
CellType2 boolType = cell.ValueType();
switch(boolType)
{
case CellType2.Boolean:{
dataRow[columnIndex-firstColumn] = (object)cell.ResolveBool();
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.Char:
// Only a one-character string cell fills a Char column. Any other cell leaves the field unset
// without raising, even when throwOnInvalid is set.
if(cell.ValueType()==CellType2.String)
{
string text = cell.GetDisplayText();
if(text.Length==1)
{
dataRow[columnIndex-firstColumn] = (object)text[0];
}
}
break;
case System.TypeCode.Int16:
CellType2 int16Type = cell.ValueType();
switch(int16Type)
{
case CellType2.Number:
case CellType2.Formula:{
double int16Value = cell.ConvertToDouble();
// The value must be in range and integral. For example, 12.5 casts to 12, fails the equality test
// and is reported, or skipped when invalid values are ignored.
if(int16Value<=32767d && int16Value>=-32768d && int16Value==(short)int16Value)
{
dataRow[columnIndex-firstColumn] = (object)(short)int16Value;
}
else if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Int16 out of range:"+cell.Address()+@".");
}
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.Int32:
CellType2 int32Type = cell.ValueType();
switch(int32Type)
{
case CellType2.Number:
case CellType2.Formula:{
double int32Value = cell.ConvertToDouble();
if(int32Value<=2147483647.0 && int32Value>=-2147483648.0 && int32Value==(int)int32Value)
{
dataRow[columnIndex-firstColumn] = (object)(int)int32Value;
}
else if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Int32 out of range:"+cell.Address()+@".");
}
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.Int64:
CellType2 int64Type = cell.ValueType();
switch(int64Type)
{
case CellType2.Number:
case CellType2.Formula:{
double int64Value = cell.ConvertToDouble();
if(int64Value<=9.2233720368547758E+18 && int64Value>=-9.2233720368547758E+18 && int64Value==(long)int64Value)
{
dataRow[columnIndex-firstColumn] = (object)(long)int64Value;
}
else if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Int64 out of range:"+cell.Address()+@".");
}
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.Double:
CellType2 doubleType = cell.ValueType();
switch(doubleType)
{
case CellType2.Number:
case CellType2.Formula:{
// Number and formula cells both go through ConvertToDouble, so a formula contributes its numeric
// result.
dataRow[columnIndex-firstColumn] = (object)cell.ConvertToDouble();
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.Decimal:
CellType2 decimalType = cell.ValueType();
switch(decimalType)
{
case CellType2.Number:
case CellType2.Formula:{
double decimalValue = cell.ConvertToDouble();
// Decimal has only this range check and no integrality test, so fractions are kept.
if(decimalValue<=7.922816251426434E+28 && decimalValue>=-7.922816251426434E+28)
{
dataRow[columnIndex-firstColumn] = (object)(decimal)decimalValue;
}
else if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Decimal out of range:"+cell.Address()+@".");
}
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.DateTime:
CellType2 dateType = cell.ValueType();
switch(dateType)
{
case CellType2.Number:
case CellType2.Formula:{
// Number and formula cells are turned into dates through AsDateTime, and every other non-blank
// type is rejected.
dataRow[columnIndex-firstColumn] = (object)cell.AsDateTime();
break;}
default:
if(throwOnInvalid)
{
throw new RecordException(ErrorCode.InvalidValue, @"Can not convert '"+cell.Address()+@"'.");
}
break;
}
break;
case System.TypeCode.String:
// String columns accept any non-blank cell type and store its display text.
dataRow[columnIndex-firstColumn] = (object)cell.GetDisplayText();
break;
default:
break;
}
}
// The row is added even when some or all of its fields were skipped.
table.Rows.Add(dataRow);
}
}
}
