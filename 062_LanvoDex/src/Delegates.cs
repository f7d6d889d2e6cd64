internal delegate void ProgressCallback();

internal delegate void ItemHandler(StateNode node, RectBounds bounds);

internal delegate void MessageHandler(string message);

internal delegate int ItemComparer(ItemInfo item, object state);

internal delegate int ItemVisitor(StateNode node, LongQuad range, ItemInfo item);

/// <summary>
/// Receives the whole entry array with a start and count, so a handler should read only entries
/// start through start + count - 1.
/// </summary>
internal delegate void GlyphRunCallback(int start, int count, GlyphEntry[] entries, object state);

/// <summary>
/// length is ulong and may differ from data.Length; a handler should not read past the array.
/// </summary>
internal delegate void DataCallback(ImageState state, byte[] data, ulong length);

internal delegate int ItemComparerFn(ItemInfo first, ItemInfo second, ItemInfo third, object state);

internal delegate int ItemSearch(StateNode node, uint key, ItemInfo item);

internal delegate void ItemEventHandler(object sender, ItemEventArgs e);

internal delegate void RangeCallback(int start, int count, object state);

internal delegate void GlyphCallback(int start, int count, GlyphEntry entry, object state);

internal delegate void ImageStateCallback(ImageState state);

internal delegate int ItemPredicate(ItemInfo item, object state);

/// <summary>
/// Both values pass by reference, so the adjuster changes the caller's pair in place.
/// </summary>
internal delegate void ShortPairAdjuster(ref short first, ref short second);

internal delegate int StateNodeCallback(StateNode node);

/// <summary>
/// offset and length are 64-bit, so this suits sources beyond 2 GB.
/// </summary>
internal delegate void OffsetCallback(short tag, long offset, long length);
