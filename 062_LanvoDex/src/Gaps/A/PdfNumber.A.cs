// The PDF number (062 copy) under the float accessor of its 024 copy (NumericPrimitive.Priority()).
internal partial class PdfNumber
{
    internal float Priority() { return GetIndex(); }
}
