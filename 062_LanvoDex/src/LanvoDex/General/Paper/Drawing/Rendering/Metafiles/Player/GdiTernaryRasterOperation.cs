/*
 * Ternary raster operation codes. Bits 16–23 of each code give the Boolean function index over
 * pattern, source and destination; for example SrcCopy 0x00CC0020 has index 0xCC. NoMirrorBitmap
 * and CaptureBlt are high modifier bits rather than operations.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiTernaryRasterOperation
    {
        SrcCopy = 0x00CC0020,
        SrcPaint = 0x00EE0086,
        SrcAnd = 0x008800C6,
        SrcInvert = 0x00660046,
        SrcErase = 0x00440328,
        NotSrcCopy = 0x00330008,
        NotSrcErase = 0x001100A6,
        MergeCopy = 0x00C000CA,
        MergePaint = 0x00BB0226,
        PatCopy = 0x00F00021,
        PatPaint = 0x00FB0A09,
        PatInvert = 0x005A0049,
        DstInvert = 0x00550009,
        Blackness = 0x00000042,
        Whiteness = 0x00FF0062,
        /// <summary>
        /// 0x80000000 is beyond the range of int, so it is cast unchecked and becomes int.MinValue.
        /// </summary>
        NoMirrorBitmap = unchecked((int)0x80000000),
        CaptureBlt = 0x40000000,
        NoOperation = 0x00AA0029,
    }
}
