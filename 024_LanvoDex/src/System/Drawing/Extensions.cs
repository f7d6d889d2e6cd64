/*
 * Adds helpers for the WPF Color type, whose channels are settable.
 */
using System.Windows.Media;

namespace System.Drawing
{
    public static class Extensions
    {
        public static bool IsEmpty(this Color c)
        {
            // All four channels must be zero, so transparent black is empty and opaque black is
            // not.
            return !(c.A > 0 || c.R > 0 || c.G > 0 || c.B > 0);
        }

        public static Color FromArgb(this Color c, int r, int g, int b)
        {
            // Ignores c, fixes alpha at 255, and truncates each int to a byte, so 256 becomes 0.
            return new Color() { A = 255, R = (byte)r, G = (byte)g, B = (byte)b };
        }

        public static Color FromArgb(this Color c, int argb)
        {
            // Takes bytes from the low end: 0x80FF0000 yields blue 0, green 0, red 255 and alpha
            // 128.
            byte blue = (byte)argb;
            argb >>= 8;
            byte green = (byte)argb;
            argb >>= 8;
            byte red = (byte)argb;
            argb >>= 8;
            byte alpha = (byte)argb;
            return Color.FromArgb(alpha, red, green, blue);
        }
    }
}
