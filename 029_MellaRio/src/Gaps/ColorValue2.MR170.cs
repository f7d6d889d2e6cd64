// Written from its callers (session 27, MR170), for the shape, font, fill and BIFF colour code that names the colour
// ColorSpec: src/ColorSpec.cs (out) is a second rendering of ColorValue2 (the same flags byte, low nibble the kind and
// bit 0x10 the theme-based tint, the same 24-bit payload and transform list), and values pass between the two (AddressRecord,
// SeriesSerializer, SheetRecordWriter4, AlignmentRecord), so ColorSpec is ColorValue2. Callers now name ColorValue2 and its
// own members; the two ColorSpec names below map ColorMode onto the kind and are still called.

internal partial class ColorValue2
{
    // ColorSpec.Mode: code 0 reads as None, code 4 as System (ColorSpec.Mode switch).
    internal ColorMode Mode()
    {
        switch (this.Kind())
        {
            case FormulaErrorKind.Rgb:
                return ColorMode.Rgb;
            case FormulaErrorKind.Theme:
                return ColorMode.Theme;
            case FormulaErrorKind.Indexed:
                return ColorMode.Indexed;
            case FormulaErrorKind.SystemColor:
                return ColorMode.System;
            default:
                return ColorMode.None;
        }
    }

    // ColorSpec.SetMode: None keeps the value under code 0; a kind it does not list (Auto) leaves code 0 with no payload.
    internal void SetMode(ColorMode mode, int value)
    {
        switch (mode)
        {
            case ColorMode.Rgb:
                this.SetColor(FormulaErrorKind.Rgb, value);
                return;
            case ColorMode.Theme:
                this.SetColor(FormulaErrorKind.Theme, value);
                return;
            case ColorMode.Indexed:
                this.SetColor(FormulaErrorKind.Indexed, value);
                return;
            case ColorMode.System:
                this.SetColor(FormulaErrorKind.SystemColor, value);
                return;
            case ColorMode.None:
                this.SetColor(FormulaErrorKind.Auto, value);
                return;
            default:
                this.SetColor(FormulaErrorKind.Auto, 0);
                return;
        }
    }
}
