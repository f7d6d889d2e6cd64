// TransformMatrix's inequality test under the name the 024 page tree's SVG writer (SvgExporter.2) calls it.
internal partial class TransformMatrix
{
    public static bool AreNotEqual(TransformMatrix a, TransformMatrix b) { return NotEqual(a, b); }

    // 024 PdfPageRenderer.CreateBitmap concatenates the downscale onto the page transform under this name (Multiply, prepended).
    public void Concat(TransformMatrix matrix) { Multiply(matrix); }
}
