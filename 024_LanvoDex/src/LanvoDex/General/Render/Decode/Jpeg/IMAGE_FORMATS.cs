namespace LanvoDex.General.Render.Decode.Jpeg
{
    enum IMAGE_FORMATS
    {
        /// <summary>
        /// FMT_BMP is 0, so an unset field selects the Microsoft-style layout.
        /// </summary>
        FMT_BMP = 0x00,            /* BMP format (Microsoft style) */
        FMT_OS2 = 0x01,            /* BMP format (OS/2 style) */
    }
}
