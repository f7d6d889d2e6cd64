/// <summary>
/// Callback taking a glyph descriptor, a byte array and a separate 64-bit length.
/// </summary>
internal delegate void DataReceivedHandler(GlyphDescriptor descriptor, byte[] data, ulong length);
