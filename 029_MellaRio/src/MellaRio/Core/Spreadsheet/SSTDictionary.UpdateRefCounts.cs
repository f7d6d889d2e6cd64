// Written from its caller: the .xlsx shared-strings reader (WorksheetXmlReader.ReadDefinedNames,
// ReadSharedStringIndexes) adds the <si> strings without a count (AddIncrease(text, false)) and then hands the table the
// number of strings it read. Each entry those strings landed on is in use by the file's cells: it gets its one user here,
// so RemoveUnnecessaryStrings does not drop it at save; counts already set are kept (the cells of remapped strings
// count themselves again through ForEachMappedRecord/AddIncrease).
namespace MellaRio.Core.Spreadsheet
{
    internal partial class SSTDictionary
    {
        internal void UpdateRefCounts(int count)
        {
            int last = count < entries.Count ? count : entries.Count;
            for (int i = 0; i < last; i++)
            {
                if (refCounts[i] == 0)
                {
                    refCounts[i] = 1;
                }
            }
        }
    }
}
