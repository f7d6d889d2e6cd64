/*
 * Names the kinds of cmap encoding, with Unknown as the zero default.
 */
namespace LanvoDex.Graphics
{
    internal enum TtfCmapEncoding
    {
        Unknown,
        Symbol,
        Unicode,
        Macintosh
    }
}
