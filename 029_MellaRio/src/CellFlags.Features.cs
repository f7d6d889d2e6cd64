// Written from its callers (FeatureState.HasFlag/SetFlag/GetFieldValue, ShapeXmlWriter2, DrawingObject.Bind,
// CellStyle9.MarkChanged and their twins): the DrawingML change flags of a shape. A set flag means the model changed that
// part, so the raw XML kept from the file (FeatureState.Context) is not written back for it. The values are the cases of
// FeatureState.GetFieldValue, matched to the names by the reader that fills each WorkbookOptions field (CellStyleReader.TryCreateShape,
// .4, .5, .6) and the writer that reads it back; Summary and Wrapped are the values of DrawingObject's Bind calls in the
// twin setters of CellStyle9 (8, 1024, 4096). LocksText/Published (4/32 in reader order), ClientData and TextMargins
// (no case in the switch) are not fixed by the code.
using System;

[Flags]
internal enum CellFlags : long
{
    ClientData = 1,
    TextMargins = 2,
    LocksText = 4,
    Macro = 8,
    TextLink = 16,
    Published = 32,
    TextBody = 128,
    ShapeLocks = 256,
    ShapeId = 512,
    Summary = 1024,
    Wrapped = 4096,
    Hyperlinks = 8192,
    NonVisualExtensions = 16384,
    BlackWhiteMode = 32768,
    EffectList = 33554432,
    EffectDag = 67108864,
    Scene3D = 134217728,
    Shape3D = 268435456,
    ShapeExtensions = 536870912,
    LineWidth = 1073741824,
    LineCap = 2147483648,
    LineCompound = 4294967296,
    LineAlignment = 8589934592,
    LineNoFill = 17179869184,
    LineSolidFill = 34359738368,
    LineGradientFill = 68719476736,
    LineCustomDash = 274877906944,
    LinePresetDash = 549755813888,
    LineJoinRound = 1099511627776,
    LineJoinBevel = 2199023255552,
    LineJoinMiter = 4398046511104,
    LineExtensions = 35184372088832
}
