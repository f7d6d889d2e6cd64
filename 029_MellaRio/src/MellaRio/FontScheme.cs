/*
 * Font scheme codes 0 to 2, plus Niched set apart at 0xff, which is 255.
 */
namespace MellaRio
{
    public enum FontScheme
    {
        None = 0,
        MajorScheme = 1,
        MinorScheme = 2,
        Niched = 0xff
    }
}
