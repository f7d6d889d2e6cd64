// Written from its callers (for the chart title the renderer takes from the one series' name: EntryIndexer
// FillDocumentInfo and EntryIndexer.WriteCell WriteCell): the name of a series (CellEntry.CellValue(): the text, or the tokens of its
// formula) as text, read as WriteRecord (EntryIndexer.WriteRecord) reads it for the series item, each value formatted by
// ResolveCellText(CellValue2); null when the series has no name or its formula gives no value.
using System.Collections;

internal partial class EntryIndexer
{
    private string ResolveCellText(CellEntry entry)
    {
        if (entry.CellValue() == null)
        {
            return null;
        }
        if (entry.CellValue() is string)
        {
            return entry.CellTextValue;
        }
        if (HasContent && entry.cellText != null)
        {
            return entry.cellText;
        }
        bool isArray = false;
        FormulaBase formula = WriterFactory.Create(entry.OwnerWorkbook, entry.OwnerContext);
        formula.Load((byte[])entry.CellValue());
        ArrayList items = formula.ReadValues(false, HasContent, ref isArray);
        if (isArray)
        {
            return entry.cellText;
        }
        if (items == null || items.Count == 0)
        {
            return null;
        }
        string text = "";
        for (int index = 0; index < items.Count; index++)
        {
            text += ResolveCellText((CellValue2)items[index]);
            if (index != items.Count - 1)
            {
                text += new string('\t', 8);
            }
        }
        return text;
    }
}
