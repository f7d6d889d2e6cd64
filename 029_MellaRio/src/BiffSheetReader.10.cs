internal partial class BiffSheetReader
{
    /// <summary>
    /// Dispatches a format to one writer chosen by its shape-type value, but only once a text body
    /// record is resolved.
    /// </summary>
    private void RouteToken(ChartFormat A_0)
    {
        CellRecord2 record = A_0.GetTextBodyRef();
        // With no own record and exactly one cell in the workbook context, that cell's record
        // serves as fallback.
        if (record == null && workbookContext.Cells().Count == 1)
        {
            record = workbookContext.Cells()[0].arlj();
        }
        if (record == null)
        {
            return;
        }
        TokenKind3 kind = A_0.GetShapeType();
        // Unlisted values fall through without writing anything.
        switch ((int)kind)
        {
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                WriteCellFormat(A_0);
                break;
            case 12:
                WriteFontFlags(A_0);
                break;
            case 35:
            case 44:
            case 45:
                WriteNumberFormat(A_0);
                break;
            case 40:
            case 41:
            case 42:
                WriteFillFormat(A_0);
                break;
            case 58:
                WriteShadowFormat(A_0);
                break;
            case 63:
                // Only this writer receives the resolved record; the others take just the format.
                this.WriteStyleRecord(A_0, record);
                break;
        }
    }
}
