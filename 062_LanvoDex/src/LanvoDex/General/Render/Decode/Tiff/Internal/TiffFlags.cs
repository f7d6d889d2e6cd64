namespace LanvoDex.General.Render.Decode.Tiff.Internal
{
    /// <summary>
    /// The state flags of an open TIFF file (libtiff's tif_flags: TIFF_SWAB, TIFF_MYBUFFER, TIFF_ISTILED ...),
    /// with the values libtiff gives them; the TIFF reader tests and sets them on its Flags field.
    /// </summary>
    [System.Flags]
    internal enum TiffFlags
    {
        DIRTYDIRECT = 0x00008,
        BUFFERSETUP = 0x00010,
        BEENWRITING = 0x00040,
        SWAB = 0x00080,
        NOBITREV = 0x00100,
        MYBUFFER = 0x00200,
        ISTILED = 0x00400,
        POSTENCODE = 0x01000,
        UPSAMPLED = 0x04000,
        STRIPCHOP = 0x08000,
        NOREADRAW = 0x20000
    }
}
