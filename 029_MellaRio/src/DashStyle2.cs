/// <summary>
/// Style0 to Style4 run 0 to 4 without gaps; the callers' names after them alias a StyleN or take
/// fresh values from 25 up (the out CellColorMapper casts 1 to 24). default(DashStyle2) is Style0.
/// </summary>
internal enum DashStyle2
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Style0,
    Value1 = Style1,
    Value2 = Style2,
    Value3 = Style3,
    Value4 = Style4,
    // compound lines: ShapeFormat2 maps the drawing's line-style codes 0-4 to these names (MS-ODRAW lineStyle; ECMA-376 ST_CompoundLine order), Triple the name ShapeConverter gives 4
    Single = Style0,
    Double = Style1,
    ThickThin = Style2,
    ThinThick = Style3,
    ThickBetweenThin = Style4,
    Triple = Style4,
    // the callers' other names: no number of theirs reaches a file; fresh values after 24 (the out CellColorMapper casts 1 to 24)
    Dash = 25,
    DashDot = 26,
    DashDotDot = 27,
    Dot = 28,
    Gradient = 29,
    Pattern = 30,
    Picture = 31,
    Solid = 32,
    Texture = 33
}
