// The vertical alignment code of the format (bits 3-5 of the alignment byte, as Alignment() reads them) under the
// name the alignment record reader (PageRecord.ReadFrom in Spire.cs) gives it beside apbq(), the horizontal code.
internal partial class CellFormat7
{
  internal Alignment2 VerticalAlignmentCode() => (Alignment2) ((this.alignment & 56) >> 3);
}
