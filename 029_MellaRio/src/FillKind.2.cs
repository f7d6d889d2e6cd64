internal enum FillKind : int
{
    // Names from the callers (Phase0..Phase5 are not theirs); values from the numeric casts of
    // RecordXmlWriter.WriteChartFormat (1 no fill, 2 solid, 3 gradient, 4 picture, 5 pattern).
    Automatic = 0,

    None = 1,

    Solid = 2,

    Gradient = 3,

    Texture = 4,

    Pattern = 5,

    // The texture (picture) fill under the name the drawing files use.
    Picture = Texture,
    // Auto: Automatic; the callers' numbered names const_N alias the codes of the same number
    Auto = Automatic,
    const_1 = 1,
    const_2 = 2,
    const_4 = 4,
    // the callers' other names (gradient shapes, the inherited fill): no number of theirs reaches a file; fresh values after the others
    Circle = 6,
    Inherited = 7,
    Linear = 8,
    Rectangle = 9,
    // the path-shaped gradient (EntryIndexer.WriteGradientFill sets it where the fill is neither linear nor from a corner): fresh
    Path = 10
}
