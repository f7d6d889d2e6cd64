/// <summary>
/// Orders glyph boxes by MinY first, then by MinX.
/// </summary>
internal class PairOffsetComparer : System.Collections.IComparer {
    int System.Collections.IComparer.Compare(object x, object y) {
        GlyphBox first = (GlyphBox)x;
        GlyphBox second = (GlyphBox)y;
        int firstMinX = first.MinX;
        int secondMinX = second.MinX;
        int firstMinY = first.MinY;
        int secondMinY = second.MinY;
        if (firstMinY != secondMinY) {
            return firstMinY - secondMinY;
        }
        // Boxes that share the same position compare as equal, so the
        // ordering is symmetric for such boxes.
        if (firstMinX == secondMinX) {
            return 0;
        }
        // Subtraction is used to compare, which assumes the coordinate differences fit in an int
        // without overflow.
        return firstMinX - secondMinX;
    }
}
