/// <summary>
/// Callback that takes two ItemInfo values plus a caller-supplied context object and returns an
/// int, the shape of a comparison.
/// </summary>
internal delegate int ComparisonHandler(ItemInfo first, ItemInfo second, object context);
