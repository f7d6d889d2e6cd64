namespace LanvoDex.General.Render.Decode.Jpeg
{
    /// <summary>
    /// FMT_BMP is 0 and FMT_OS2 is 1, so the default is FMT_BMP.
    /// </summary>
    internal enum IMAGE_FORMATS
    {
        /// <summary>
        /// file format is Windows BMP
        /// </summary>
        FMT_BMP,
        /// <summary>
        /// file format is OS/2 BMP
        /// </summary>
        FMT_OS2      
    }
}
