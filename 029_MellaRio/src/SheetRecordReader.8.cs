/*
 * Routes a shape format to the routine that fills in its cell styling by its current type. For one
 * type, it picks a replacement type from a cell format found on the format, or else on the book's
 * single entry.
 */
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Picks one of five types. A disabled cell format gives Kind60. Otherwise Kind61 or Kind63 is
    /// used without the Kind5 attribute and Kind62 or Kind64 with it, and the flag chooses the
    /// first of each pair.
    /// </summary>
    private void ApplyState(ShapeFormat format, CellFormat12 cellFormat)
    {
        bool noAttribute = cellFormat.atyq() == null || cellFormat.atyp().iez() != CellAttribute.Kind5;
        // A missing atym() counts as enabled, just as a missing atyq() counts as having no
        // attribute.
        bool enabled = cellFormat.atym() == null || cellFormat.atyl().ailt();
        bool flagged = cellFormat.atys();
        if (!enabled)
        {
            format.AssignShapeType(CellChar.Kind60);
            return;
        }
        if (noAttribute)
        {
            format.AssignShapeType(flagged ? CellChar.Kind61 : CellChar.Kind63);
        }
        else
        {
            format.AssignShapeType(flagged ? CellChar.Kind62 : CellChar.Kind64);
        }
    }

    private void Dispatch(ShapeFormat format)
    {
        CellFormat12 cellFormat = format.PeekTextBody();
        // The book fallback applies only when apjx() holds exactly one entry. With none or
        // several, a format lacking its own cell format is left unchanged.
        if (cellFormat == null && book.apjx().Count == 1)
        {
            cellFormat = book.apjx().iee(0).xby();
        }
        if (cellFormat == null)
        {
            return;
        }
        CellChar type = format.ShapeType();
        // Types not listed here apply nothing. Kind63 may be rewritten by ApplyState, even back to
        // Kind63, and is not dispatched again.
        switch (type)
        {
        case CellChar.Kind6:
        case CellChar.Kind7:
        case CellChar.Kind8:
        case CellChar.Kind9:
        case CellChar.Kind10:
        case CellChar.Kind11:
        case CellChar.Kind14:
        case CellChar.Kind15:
        case CellChar.Kind16:
        case CellChar.Kind17:
        case CellChar.Kind18:
        case CellChar.Kind19:
        case CellChar.Kind20:
            ApplyCellStyles(format);
            return;
        case CellChar.Kind12:
            ApplyWrapFlag(format);
            return;
        case CellChar.Kind35:
        case CellChar.Kind44:
        case CellChar.Kind45:
            ApplyFillStyle(format);
            return;
        case CellChar.Kind40:
        case CellChar.Kind41:
        case CellChar.Kind42:
            ApplyFontStyle(format);
            return;
        case CellChar.Kind58:
            ApplyAlignmentFlags(format);
            return;
        case CellChar.Kind63:
            this.ApplyState(format, cellFormat);
            return;
        }
    }
}
