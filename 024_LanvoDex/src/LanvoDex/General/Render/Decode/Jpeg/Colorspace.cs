namespace LanvoDex.General.Render.Decode.Jpeg
{
    enum Colorspace
    {
        /// <summary>
        /// Same values as J_COLOR_SPACE, 0 to 5, so a cast between the two keeps its meaning.
        /// </summary>
        Unknown = 0,            //error / subsetted data / unknown
        Grayscale = 1,          //monochrome
        RGB = 2,
        YCbCr = 3,
        CMYK = 4,
        YCCK = 5
    }
}
