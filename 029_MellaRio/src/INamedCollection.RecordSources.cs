// The record sources SheetRangeWriter.WriteCellRange reads (Allocator.WriteTo: DataTable, DataView, collections),
// joined to INamedCollection under the callers' member names: each forwards to the member its own file holds.
internal partial class DataRowReader
{
    string[] INamedCollection.GetNames() => __n5feceb66ffc86f38d952786c();

    object INamedCollection.GetValue(int index) => __n5feceb66ffc86f38d952786c(index);

    object INamedCollection.GetValue(string name) => __n5feceb66ffc86f38d952786c(name);

    bool INamedCollection.Read() => __n4e07408562bedb8b60ce05c1();
}

internal partial class DataRowCursor
{
    string[] INamedCollection.GetNames() => GetColumnNames();

    object INamedCollection.GetValue(int index) => this[index];

    object INamedCollection.GetValue(string name) => this[name];

    bool INamedCollection.Read() => MoveNext();
}

internal partial class ReflectedPropertyEnumerator
{
    string[] INamedCollection.GetNames() => FieldNames;

    int INamedCollection.Count() => Count;

    object INamedCollection.GetValue(int index) => this[index];

    object INamedCollection.GetValue(string name) => this[name];

    bool INamedCollection.Read() => ReadNextRow();
}
