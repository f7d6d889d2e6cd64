/*
 * Converts between ArgbColor and System.Drawing.Color through the packed 32-bit ARGB integer,
 * mapping an empty ArgbColor to Color.Empty.
 */
using System.Drawing;

internal class ArgbColorConverter
{
    private ArgbColorConverter()
    {
    }

    internal static Color ToColor(ArgbColor color)
    {
        if (!color.IsEmpty)
        {
            return Color.FromArgb(color.ToArgb());
        }

        return Color.Empty;
    }

    internal static ArgbColor FromColor(Color color)
    {
        int argb = color.ToArgb();
        ArgbColor result = new ArgbColor(argb);
        return result;
    }
}
