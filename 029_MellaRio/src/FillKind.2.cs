internal enum FillKind : int
{
    // Names from the callers (Phase0..Phase5 had none); values from the numeric casts of
    // RecordXmlWriter.WriteChartFormat (1 no fill, 2 solid, 3 gradient, 4 picture, 5 pattern).
    Automatic = 0,

    None = 1,

    Solid = 2,

    Gradient = 3,

    Texture = 4,

    Pattern = 5,

    // The texture (picture) fill under the name the drawing files use.
    Picture = Texture
}
