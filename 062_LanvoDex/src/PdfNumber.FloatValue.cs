// The PDF number (062 copy) under the float accessor of its 024 copy (NumericPrimitive.Priority()).
internal partial class PdfNumber
{
    internal float Priority() { return GetIndex(); }

    // the integer value setter under the name PdfSectionCollection uses (062 copy: SetIndex(int))
    internal void SetValue(int value) { SetIndex(value); }

    // 024 callers' names (PageObjectRenderer, FormFieldAppearanceBuilder, image decoders): float and int value
    internal float admg() { return GetIndex(); }
    internal int admf() { return GetStatus(); }

    // 024 MatrixTransform's name (the matrix written number by number, as 015 PdfPrintControlHelper does with FormatFloat).
    internal static string lxn(float value) { return FormatFloat(value); }
}
