// Written from its callers (PivotCacheXmlReader, PivotCacheWriter2, PivotTableReader): the pivot cache's fields looked
// up by position or by name, as the collection's two indexers do.
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class PivotCacheFieldCollection
{
    internal XlsPivotCacheField GetField(int index)
    {
        return this[index];
    }

    internal XlsPivotCacheField GetField(string name)
    {
        return this[name];
    }
}
