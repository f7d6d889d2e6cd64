using System.Windows;
using LanvoDex.General.Render.Graphics;

/// <summary>
/// Supplies preset text formats, each pairing a horizontal and a vertical alignment for drawing
/// strings.
/// </summary>
internal static class StringFormatFactory
{
    /// <summary>
    /// Each property builds a new format on every read, so a caller can change the result without
    /// affecting later callers.
    /// </summary>
    internal static WPFStringFormat BaseLineFormat { get {
        // Only line alignment is set; horizontal alignment keeps the type's default.
        return new WPFStringFormat() { LineAlignment = WPFLineAlignment.BaseLine };
    } }
    internal static WPFStringFormat TopLeftFormat { get {
        return new WPFStringFormat() { Alignment = WPFStringAlignment.Near, LineAlignment = WPFLineAlignment.Near };
} }
    internal static WPFStringFormat CenteredFormat { get {
        return new WPFStringFormat() { Alignment = WPFStringAlignment.Center, LineAlignment = WPFLineAlignment.Center };
        } }
    internal static WPFStringFormat TopCenterFormat { get {
        return new WPFStringFormat() { Alignment = WPFStringAlignment.Center, LineAlignment = WPFLineAlignment.Near };
        } }
    /// <summary>
    /// Uses Far line alignment where TopCenterFormat uses Near.
    /// </summary>
    internal static WPFStringFormat BottomCenterFormat { get {
        return new WPFStringFormat() { Alignment = WPFStringAlignment.Center, LineAlignment = WPFLineAlignment.Far };
        } }
}
