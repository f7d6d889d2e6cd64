/*
 * Shared static colors and thin wrappers over Color.FromArgb and Color.FromName; the fields are
 * not readonly, so any assignment changes them for every user.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

internal static class PresetColors
{
    public static Color Black = Color.FromArgb(0xff, 0, 0, 0);
    public static Color White = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
    public static Color Transparent = Color.FromArgb(0, 0, 0, 0);
    public static Color Red = Color.FromArgb(0xff, 0xff, 0, 0);
    public static Color Blue = Color.FromArgb(0xff, 0, 0, 0xff);
    public static Color Gray = Color.FromArgb(0xff, 0x80, 0x80, 0x80);
    public static Color Yellow = Color.FromArgb(0xff, 0xff, 0xff, 0);
    public static Color Cyan = Color.FromArgb(0xff, 0, 0xff, 0xff);
    public static Color Magenta = Color.FromArgb(0xff, 0xff, 0, 0xff);
    public static Color Silver = Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0);
    /// <summary>
    /// Read once when the type initializes, so later changes to system colors are not seen.
    /// </summary>
    public static Color WindowText = SystemColors.WindowText;
    public static Color Window = SystemColors.Window;
    /// <summary>
    /// Static initializers run in text order, so this must stay below Black; placed above it, it
    /// would copy an unset Color.
    /// </summary>
    public static Color DefaultColor = Black;

    public static Color FromArgb(int argb)
    {
        return Color.FromArgb(argb);
    }

    public static Color FromName(string name)
    {
        return Color.FromName(name);
    }
}
