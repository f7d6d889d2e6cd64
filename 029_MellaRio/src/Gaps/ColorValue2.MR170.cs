// Written from its callers (session 27, MR170), for the shape, font, fill and BIFF colour code that names the colour
// ColorSpec: src/ColorSpec.cs (out) is a second rendering of ColorValue2 (the same flags byte, low nibble the kind and
// bit 0x10 the theme-based tint, the same 24-bit payload and transform list), and values pass between the two (AddressRecord,
// SeriesSerializer, SheetRecordWriter4, AlignmentRecord), so ColorSpec is ColorValue2 and its member names forward here.
global using ColorSpec = global::ColorValue2;
using System.Drawing;

internal partial class ColorValue2
{
    // ColorSpec.IsRelative: automatic or system colour (no colour of its own).
    internal bool IsRelative() => this.IsSystem();

    internal void IsRelative(bool value) => this.IsSystem(value);

    internal void UsesAlpha(bool value) => this.IsThemeBased = value;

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

    internal int ReadValue(Workbook2 workbook, int defaultValue, out bool found) => this.ResolveComponent(workbook.GetWorkbook(), defaultValue, out found);

    internal Color ToColor(Workbook2 workbook) => this.ResolveColor(workbook);

    internal int ToRgb(Workbook2 workbook) => this.ResolveArgb(workbook);

    internal void ClearStops() => this.ClearEffects();

    internal bool IsSameAppearance(ColorValue2 other, Workbook2 workbook, Workbook2 otherWorkbook) => this.IsEqualTo(other, workbook, otherWorkbook);

    internal bool IsDifferentAppearance(ColorValue2 other, Workbook2 workbook, Workbook2 otherWorkbook) => this.DiffersFrom(other, workbook, otherWorkbook);

    internal bool ColorsEqual(Color color, Color other, Workbook2 workbook) => this.ColorsMatch(color, other, workbook);

    // ColorSpec.Level: the tint (a LumMod/LumOff pair when theme-based, else a Tint transform in 1/100000).
    internal double Level() => this.Tint();

    internal void Level(double value) => this.Tint(value);

    // The short names of the same members (overloads by argument type): fnq(other) copies a colour (BorderFormat.2's edge,
    // CellRange2.2's border above), fnq() asks whether it is automatic (SheetXmlWriter7.8 then writes no colour), fnp(workbook)
    // is the resolved RGB (PaletteBuilder compares it with a stop's ARGB), fnp(mode, value) sets the kind and payload.
    internal void fnq(ColorValue2 other) => this.CopyFrom(other);

    internal bool fnq() => this.IsSystem();

    internal int fnp(Workbook2 workbook) => this.ResolveArgb(workbook);

    internal void fnp(ColorMode mode, int value) => this.SetMode(mode, value);

    // ColorValue2's own short names where one member has the signature: fqg() the kind (CacheWriter, CellStyle7), fqh(workbook)
    // the resolved colour (ModelSerializer's gradient stops), fqe(kind, value) sets kind and payload (PageList,
    // SheetRecordWriter.22). fqh(ColorValue2) and fqi(): Gaps/ColorValue2.MR184.cs.
    internal FormulaErrorKind fqg() => this.Kind();

    internal Color fqh(Workbook2 workbook) => this.ResolveColor(workbook);

    internal void fqe(FormulaErrorKind kind, int value) => this.SetColor(kind, value);

    // After copying a font of the workbook list, the display fonts mark its colour theme-based: fqe(true) (CellFormat3, ViewNode)
    // and fnp(true) (Coordinate2, LayerState) stand where their twins write IsThemeBased = true (mtasm.cs, NodeState.cs) and
    // UsesAlpha(true) (LordeTo.3).
    internal void fqe(bool value) => this.IsThemeBased = value;

    internal void fnp(bool A_0) => this.IsThemeBased = A_0;
}
