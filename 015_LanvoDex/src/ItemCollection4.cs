/// <summary>
/// Typed wrapper over CollectionBase that stores Coordinate2 items in the inner List and casts them
/// back in GetItem.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class ItemCollection4 : System.Collections.CollectionBase
{
    #region Public Methods and Functions

    public void AddItem(Coordinate2 item)
    {
        List.Add(item);
    }

    public Coordinate2 GetItem(int index)
    {
        return (Coordinate2)List[index];
    }
    #endregion
}
