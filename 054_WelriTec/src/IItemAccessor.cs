/// <summary>
/// Gets and sets BoxMargins values by integer index, in the manner of an indexer.
/// </summary>
internal interface IItemAccessor {
    BoxMargins GetItem(int index);
    void SetItem(int index, BoxMargins value);
}
