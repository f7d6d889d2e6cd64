namespace LanvoDex.Native
{
    /// <summary>
    /// The gdi32 ExtTextOut options (ETO_*) of an EMF text record, with the values gdi32 gives them.
    /// </summary>
    [System.Flags]
    internal enum ETO
    {
        OPAQUE = 0x0002,
        CLIPPED = 0x0004,
        GLYPH_INDEX = 0x0010,
        RTLREADING = 0x0080
    }
}
