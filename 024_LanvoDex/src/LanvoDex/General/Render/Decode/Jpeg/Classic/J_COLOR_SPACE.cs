namespace LanvoDex.General.Render.Decode.Jpeg.Classic
{
    enum J_COLOR_SPACE
    {
        /// <summary>
        /// Keep in step with Colorspace: both number the same spaces from 0 to 5.
        /// </summary>
        JCS_UNKNOWN,        /* error/unspecified */
        JCS_GRAYSCALE,      /* monochrome */
        JCS_RGB,        /* red/green/blue */
        JCS_YCbCr,      /* Y/Cb/Cr (also known as YUV) */
        JCS_CMYK,       /* C/M/Y/K */
        JCS_YCCK        /* Y/Cb/Cr/K */
    }
}
