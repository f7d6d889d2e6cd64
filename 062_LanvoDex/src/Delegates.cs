internal delegate void ProgressCallback();

// the FreeType-style outline/state-node delegates used only by 062 FontTables.cs (out with GlyphOutline.cs/StateNode.cs, see LanvoDex.Front.props); the compiled ItemHandler is 024 V.cs's (another sense)
#if LANVODEX_062_FONT_TABLES
internal delegate void ItemHandler(StateNode node, RectBounds bounds);
#endif

internal delegate void MessageHandler(string message);

// declared twice: the built ItemComparer is 024 Subsample.cs's; this one over ItemInfo is named by no file
#if LANVODEX_062_DELEGATE_COPIES
internal delegate int ItemComparer(ItemInfo item, object state);
#endif

// the FreeType-style outline/state-node delegates used only by 062 FontTables.cs (out with GlyphOutline.cs/StateNode.cs, see LanvoDex.Front.props)
#if LANVODEX_062_FONT_TABLES
internal delegate int ItemVisitor(StateNode node, LongQuad range, ItemInfo item);
#endif

/// <summary>
/// Receives the whole entry array with a start and count, so a handler should read only entries
/// start through start + count - 1.
/// </summary>
internal delegate void GlyphRunCallback(int start, int count, GlyphEntry[] entries, object state);

// named by no file, over ImageState, which no file holds
#if LANVODEX_062_DELEGATE_COPIES
/// <summary>
/// length is ulong and may differ from data.Length; a handler should not read past the array.
/// </summary>
internal delegate void DataCallback(ImageState state, byte[] data, ulong length);
#endif

internal delegate int ItemComparerFn(ItemInfo first, ItemInfo second, ItemInfo third, object state);

// the FreeType-style outline/state-node delegates used only by 062 FontTables.cs (out with GlyphOutline.cs/StateNode.cs, see LanvoDex.Front.props)
#if LANVODEX_062_FONT_TABLES
internal delegate int ItemSearch(StateNode node, uint key, ItemInfo item);
#endif

internal delegate void ItemEventHandler(object sender, ItemEventArgs e);

internal delegate void RangeCallback(int start, int count, object state);

internal delegate void GlyphCallback(int start, int count, GlyphEntry entry, object state);

// named by no file, over ImageState, which no file holds
#if LANVODEX_062_DELEGATE_COPIES
internal delegate void ImageStateCallback(ImageState state);
#endif

// declared twice: the built ItemPredicate is 024 V.cs's; this one over ItemInfo is named by no file
#if LANVODEX_062_DELEGATE_COPIES
internal delegate int ItemPredicate(ItemInfo item, object state);
#endif

/// <summary>
/// Both values pass by reference, so the adjuster changes the caller's pair in place.
/// </summary>
internal delegate void ShortPairAdjuster(ref short first, ref short second);

// a callback over 062 StateNode (out with GlyphOutline.cs/FontTables.cs, see LanvoDex.Front.props); named by no file
#if LANVODEX_062_FONT_TABLES
internal delegate int StateNodeCallback(StateNode node);
#endif

/// <summary>
/// offset and length are 64-bit, so this suits sources beyond 2 GB.
/// </summary>
internal delegate void OffsetCallback(short tag, long offset, long length);
