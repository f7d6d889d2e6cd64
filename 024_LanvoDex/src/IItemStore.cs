/// <summary>
/// Item store with whole-list get and set and object access by index.
/// </summary>
internal interface IItemStore
{
    ItemList4 Items();

    void Items(ItemList4 A_0);

    object GetAt(int A_0);

    void SetAt(int A_0, object A_1);
}
