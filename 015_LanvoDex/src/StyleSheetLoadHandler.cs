/// <summary>
/// Handler receiving an ItemSource and a ReadContext.
/// </summary>
internal delegate void ItemHandler(ItemSource source, ReadContext context);
