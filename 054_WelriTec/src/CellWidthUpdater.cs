/// <summary>
/// Reads attributes from the context's stream reader and applies matching ones to a LayoutBox as
/// float values converted through UnitConverter4.
/// </summary>
internal class CellWidthUpdater
{
    private CellWidthUpdater()
    {
    }
    internal static void ApplyCellWidths(DocumentContext4 context, LayoutBox box, bool flag)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb())
        {
            // Whenever DocumentContext4.wwa returns true for the reader and the box's details, the
            // attribute is not examined further.
            if (DocumentContext4.wwa(reader, box.Details))
                continue;
            string name = reader.jgq();
            if (name == null)
                continue;
            if (name == "")
                box.puv((float)UnitConverter4.nts(reader.jgs()));
            else if (name == "")
                box.puu((float)UnitConverter4.nts(reader.jgs()));
        }
    }
}
