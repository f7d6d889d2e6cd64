// Written from its callers: the drawing format's shape property ids (MS-ODRAW 2.3 property set, OfficeArtFOPTE opid) that the
// callers name. ChartGelFrameRecord fills in ids 384 to 412 (the fill properties) and sets both opacities to 65535; CellStyle9
// writes 191, 385 and 448 by number. Not named yet (no sure id): GradientColorType. XlsShape's line option list
// names lineType (ContainLinePattern: a pattern or texture line), lineFillBlip (LinePattern) and lineEndCapStyle
// (ContainRoundDot: the round cap of a round-dot dash).
internal enum MsoOptions
{
    SizeTextToFitShape = 0x00BF,
    FillType = 0x0180,
    ForeColor = 0x0181,
    Transparency = 0x0182,
    BackColor = 0x0183,
    GradientTransparency = 0x0184,
    PatternTexture = 0x0186,
    NoFillHitTest = 0x01BF,
    LineColor = 0x01C0,
    LineTransparency = 0x01C1,
    LineBackColor = 0x01C2,
    ContainLinePattern = 0x01C4,
    LinePattern = 0x01C5,
    LineWeight = 0x01CB,
    LineStyle = 0x01CD,
    LineDashStyle = 0x01CE,
    LineStartArrow = 0x01D0,
    LineEndArrow = 0x01D1,
    StartArrowWidth = 0x01D2,
    StartArrowLength = 0x01D3,
    EndArrowWidth = 0x01D4,
    EndArrowLength = 0x01D5,
    ContainRoundDot = 0x01D7,
    NoLineDrawDash = 0x01FF,
    ShapeName = 0x0380,
    AlternativeText = 0x0381
}
