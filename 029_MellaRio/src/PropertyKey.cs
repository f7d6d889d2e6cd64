internal enum PropertyKey
{
    Key0,
    Key1,
    Key2,
    Key3,
    Key4,
    Key5,
    Key6,
    Key7,
    Key8,
    Key9,
    Key10,
    Key11,
    Key12,
    Key13,
    Key14,
    Key15,
    // line and format property keys: RecordXmlWriter reads by number what ElementRecord stores by name (0 compound, 1 preset dash, 2 cap, 3 join, 4-6 head and 7-9 tail arrow type/width/length, 10 alpha); ChartWriter (Line) and CellFormat3.3 (Spacing) are the twins of CellStyle5 and CellFormatBuilder on key 10
    DashStyle = Key0,
    PresetDash = Key1,
    CapType = Key2,
    JoinType = Key3,
    BeginArrowStyle = Key4,
    BeginArrowWidth = Key5,
    BeginArrowLength = Key6,
    EndArrowStyle = Key7,
    EndArrowWidth = Key8,
    EndArrowLength = Key9,
    Alpha = Key10,
    Line = Key10,
    Spacing = Key10,
    // the preset shadow (PresetShadowFormat) keeps its alpha, in thousandths of a percent like CellFormat10.Spacing, under Width
    Width = Key10,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ColorIndex = 16
}
