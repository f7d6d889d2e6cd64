/*
 * Five unsigned 16-bit metrics, each limited to 0 through 65535.
 */
using LanvoDex.Security.Crypto.Math;


internal struct TextMetrics
{
    public ushort Ascent;

    public ushort Descent;

    public ushort LineGap;

    public ushort Width;

    public ushort Height;
}
