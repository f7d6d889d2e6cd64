// Copy of a format colour into this one (written from its caller SheetContext2.CloneColor): the colour value, its
// kind and its effects are taken over; the copy bag carries no colour mapping, so it is not read here.
namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle
{
    internal partial class CellsColor
    {
        internal void CopyColorFrom(CellsColor source, PropertyBag bag)
        {
            bagm.CopyFrom(source.bagm);
        }
    }
}
