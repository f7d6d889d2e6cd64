// Other name under which the record readers/writers and evaluators reach Workbook3's inner Workbook2 (Workbook3.cs).
internal partial class Workbook3
{
  internal Workbook2 acym() => this.InnerWorkbook();
}
