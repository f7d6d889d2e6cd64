namespace LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
{
    /// <summary>
    /// MSOBLIPTYPE enumeration specifies the type of the referenced metafile.
    /// </summary>
    internal enum Msobliptype
    {
        /// <summary>
        /// Indicates an error in metafile (none, corrupt, or unknown format).
        /// </summary>
        MsoblipError = 0,
        /// <summary>
        /// Indicates an unknown metafile type.
        /// </summary>
        MsoblipUnknown = 1,
        /// <summary>
        /// Indicates an Enhanced Metafile.
        /// </summary>
        MsoblipEmf = 2,
        /// <summary>
        /// Indicates a Windows Metafile.
        /// </summary>
        MsoblipWmf = 3,
        /// <summary>
        /// Indicates a Macintosh PICT (QuickDraw) metafile.
        /// </summary>
        MsoblipPict = 4,
        /// <summary>
        /// Indicates a JPEG file.
        /// </summary>
        MsoblipJpeg = 5,
        /// <summary>
        /// Indicates a Portable Network Graphics (PNG).
        /// </summary>
        MsoblipPng = 6,
        /// <summary>
        /// Indicates an OS/2 Bitmap (BMP) file.
        /// </summary>
        MsoblipDib = 7,
        /// <summary>
        /// Indicates a TIFF metafile.
        /// </summary>
        MsoblipTiff = 17,
        /// <summary>
        /// Indicates that the image has a JPEG in CMYK color space.
        /// </summary>
        MsoblipCmykjpeg = 18
    }
}
