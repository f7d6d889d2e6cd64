/*
 * Chooses how scaled content keeps its aspect ratio, with None as zero.
 */
namespace LanvoDex.HtmlConverter
{
    public enum AspectRatio
    {
        None,
        KeepWidth,
        KeepHeight,
        FitPageSize
    }   
}
