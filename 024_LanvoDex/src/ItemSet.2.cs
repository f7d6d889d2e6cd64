internal partial class ItemSet : Collection
{
    public ItemList2 GetItems()
    {
        return this.aeyz;
    }

    public void SetItems(ItemList2 items)
    {
        this.aeyz = items;
    }

    public override View CreateView()
    {
        // The view is built from aeyz.alig(), not from the list object itself.
        return new ItemView(this.aeyz.alig());
    }

    public ItemSet()
    {
        // Starts with a new ItemList2 so CreateView works before SetItems is called.
        this.aeyz = new ItemList2();
    }
}
