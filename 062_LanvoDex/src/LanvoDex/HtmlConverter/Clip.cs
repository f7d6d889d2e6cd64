/*
 * Clipping choices where Width and Height take implicit values 1 and 2, and Both is set to 4.
 */
namespace LanvoDex.HtmlConverter
{
    public enum Clip
    {
        None = 0,
        Width,
        Height,
        Both = 4
    }
}
