/*
 * Converts between ArgbColor and System.Drawing.Color through their packed ARGB integer, mapping
 * an empty ArgbColor to Color.Empty.
 */
using System.Drawing.Text;
using System.Drawing;

class ColorConverter
{
    private ColorConverter()
    {
    }

    internal static Color ToSystemColor(ArgbColor color)
    {
        if (!color.IsEmpty)
        {
            return Color.FromArgb(color.ToArgb());
        }
        return Color.Empty;
    }

    internal static ArgbColor FromSystemColor(Color color)
    {
        return new ArgbColor(color.ToArgb());
    }
}
