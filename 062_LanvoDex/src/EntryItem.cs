// Written from its implementers and callers: one element of a glyph outline (015 Point2D move, Vector2 line, TrianglePoints curve,
// LineSegment4 close; GlyfTable/PathDrawer/Logger store them in a GlyphPage, GlyphPage/FenteRa_2_ walk them). Each implementer
// holds its path (Tag), copies itself (Duplicate), moves (Offset) and maps its points (Transform), and is ICloneable (Clone).
using System;

internal interface EntryItem : ICloneable
{
    TokenRuleCollection Tag { get; set; }

    EntryItem Duplicate();

    void Offset(double dx, double dy);

    void Transform(AffineMatrix matrix);
}
