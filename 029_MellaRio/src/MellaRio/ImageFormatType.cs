/*
 * Image output formats; Original is 0, while Png and Jpeg use 6 and 5.
 */
namespace MellaRio
{
    public enum ImageFormatType
    {
        Original = 0,
        Png = 6,
        Jpeg = 5
    }
}
