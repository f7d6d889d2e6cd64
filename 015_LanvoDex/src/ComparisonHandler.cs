/// <summary>
/// Takes a FontTableEntry and returns an integer computed from it.
/// </summary>
internal delegate int ComparisonHandler(FontTableEntry entry);
