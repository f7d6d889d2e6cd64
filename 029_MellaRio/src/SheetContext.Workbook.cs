// Other name under which the record readers/writers and range values reach the sheet's Workbook2 (SheetContext.cs).
internal partial class SheetContext
{
  internal Workbook2 jsn() => this.Workbook.GetWorkbook();
}
