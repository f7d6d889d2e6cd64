// The font lookup FontDescriptor.Resolve calls, written from that caller:
// the family of the given name among the fonts installed on the system, with the typeface of the given style, or null (the
// caller then makes the family from the name itself).
using System;
using System.Windows.Media;
using Spire.DorveLioer.Wpf.Graphics;

internal static class FontLookup
{
    internal static Typeface FindInstalledTypeface(string name, WpfFontStyle style, out FontFamily family)
    {
        foreach (FontFamily installed in Fonts.SystemFontFamilies)
        {
            if (string.Equals(installed.Source, name, StringComparison.OrdinalIgnoreCase))
            {
                family = installed;
                return FontHelper.CreateTypeface(installed, style);
            }
        }
        family = null;
        return null;
    }
}
