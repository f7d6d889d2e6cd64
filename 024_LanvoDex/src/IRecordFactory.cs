/// <summary>
/// Builds a query or a cursor from a node, kind, key and recursion flag.
/// </summary>
internal interface IRecordFactory
{
    ElementQuery CreateQuery(DocumentNode2 node, int kind, IRecordKey key, bool recursive);
    IRecordCursor CreateCursor(DocumentNode2 node, int kind, IRecordKey key, bool recursive);
}
