// Written from its callers: the workbook's differential formats (DXF), made on first use. rgy() is the
// name the sheet cursor, pivot writer, colour filter, table region, conditional-format and .xlsb styles readers call it by,
// DifferentialFormats() the .xlsx styles reader's and the .xlsb conditional-format reader's. A list of its own: the
// callers index it by dxfId/SxDXF, not by XF index, so it is not the cell formats rhv().
internal partial class WorkbookContext
{
    private DifferentialFormatList differentialFormats;

    internal DifferentialFormatList rgy()
    {
        if (differentialFormats == null)
        {
            differentialFormats = new DifferentialFormatList(this);
        }
        return differentialFormats;
    }

    internal DifferentialFormatList DifferentialFormats()
    {
        return rgy();
    }
}
