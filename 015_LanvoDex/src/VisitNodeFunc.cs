/// <summary>
/// Takes GlyphRenderOptions and returns an int; GlyphRecord stores one as its Header.
/// </summary>
internal delegate int VisitNodeFunc(GlyphRenderOptions options);
