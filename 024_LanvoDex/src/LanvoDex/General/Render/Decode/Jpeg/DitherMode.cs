namespace LanvoDex.General.Render.Decode.Jpeg
{
    enum DitherMode
    {
        /// <summary>
        /// None is 0, so an unset field means no dithering.
        /// </summary>
        None,           /* no dithering */
        Ordered,        /* simple ordered dither */
        FloydSteinberg,     /* Floyd-Steinberg error diffusion dither */
    }
}
