/*
 * JPEG decoder contract: dimensions, color space, precision, Initialize, Data and Finish.
 */
using LanvoDex.General.Render.Decode.Jpeg;

internal interface IJpegDecoder
{
    int Width();

    int Height();

    Colorspace ColorSpace();

    int Precision();

    void Initialize();

    byte[] Data();

    void Finish();
}
