// Written from its callers (for ChartElementFormat.Mode, ShapeAnchorRecord.WriteObjectAnchor and
// Formatter.ToMaskKind): the axis mode a chart axis holds, which turns and mirrors the label anchor ShapeAnchorRecord
// writes. Value0 to Value3 are the four codes ToMaskKind maps from ResultKind2's; nothing fixes the numbers of the other
// names, so they take fresh values after them.
internal enum ImageFormat3
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 4,
    Normal = 5,
    Mirrored = 6,
    Rotated = 7,
    RotatedMirrored = 8
}
