/// <summary>
/// Callback that takes an ItemRecord2, a uint index and a ComparedItem and returns an int.
/// </summary>
internal delegate int FontGlyphTable(ItemRecord2 record, uint index, ComparedItem item);
