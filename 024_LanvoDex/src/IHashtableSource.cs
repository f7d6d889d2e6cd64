/// <summary>
/// Supplies a non-generic Hashtable on request.
/// </summary>
internal interface IHashtableSource
{
    System.Collections.Hashtable GetTable();
}
