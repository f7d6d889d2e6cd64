// Written from its callers: an entry of a glyph's hint-range set (015 IRangeChecker: LinearSegment/SecondaryLinearSegment; 062 IRangeMapper
// under the name Entry2, RenamedTypes.PdfCore.cs); 062 TokenRuleCollection holds them (015 ElementCollection.cs is its copy, out) and tells them apart by type only.
internal interface CurveItem
{
}
