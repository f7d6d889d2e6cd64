// NumberFormatter2.ToHex, written from 024 SvgExporter.2's calls: a colour channel (0-255) as the two hex digits of an SVG #rrggbb colour.
internal partial class NumberFormatter2
{
    internal static string ToHex(int value)
    {
        return value.ToString("X2");
    }
}
