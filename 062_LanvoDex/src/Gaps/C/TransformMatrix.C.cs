// TransformMatrix's inequality test under the name the 024 page tree's SVG writer (SvgExporter.2) calls it.
internal partial class TransformMatrix
{
    public static bool AreNotEqual(TransformMatrix a, TransformMatrix b) { return NotEqual(a, b); }
}
