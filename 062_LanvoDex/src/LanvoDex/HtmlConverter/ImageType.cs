/*
 * Chooses between the Bitmap and Metafile image kinds, with Bitmap as zero.
 */
namespace LanvoDex.HtmlConverter
{
    public enum ImageType
    {
        Bitmap,
        Metafile
    }
}
