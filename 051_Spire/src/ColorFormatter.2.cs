/*
 * Formats a color's RGB value as text after removing the alpha byte.
 */
using Spire.DataExport.Common;

internal abstract class ColorFormatter {
    public static string ToRgbValueString(System.Drawing.Color color) {
        int value;
        value = color.ToArgb();
        // For example, 0xFF102030 becomes 0x102030.
        value &= 0xFFFFFF;
        return string.Format(FormatsExport.b("#\\(\x19#)", 3), value);
    }
    protected ColorFormatter() {
    }
}
