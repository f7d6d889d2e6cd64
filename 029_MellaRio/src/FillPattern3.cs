/// <summary>
/// Members are listed out of numeric order but cover each value 0 to 18 exactly once.
/// </summary>
internal enum FillPattern3
{
    Pattern9 = 9,
    Pattern8 = 8,
    Pattern18 = 18,
    Pattern17 = 17,
    Pattern4 = 4,
    Pattern2 = 2,
    Pattern3 = 3,
    Pattern5 = 5,
    Pattern0 = 0,
    Pattern7 = 7,
    Pattern1 = 1,
    Pattern10 = 10,
    Pattern16 = 16,
    Pattern14 = 14,
    Pattern15 = 15,
    Pattern11 = 11,
    Pattern13 = 13,
    Pattern12 = 12,
    Pattern6 = 6,
    // The callers' names: the file format's fill pattern types, each on its code (the values are the codes, see
    // ContentTypeCatalog.NumberFormatIdToCode and the (FillPattern3)1 = solid of the table-style factories).
    None = Pattern0,
    Solid = Pattern1,
    MediumGray = Pattern2,
    DarkGray = Pattern3,
    LightGray = Pattern4,
    DarkHorizontal = Pattern5,
    DarkVertical = Pattern6,
    DarkDown = Pattern7,
    DarkUp = Pattern8,
    DarkGrid = Pattern9,
    DarkTrellis = Pattern10,
    LightHorizontal = Pattern11,
    LightVertical = Pattern12,
    LightDown = Pattern13,
    LightUp = Pattern14,
    LightGrid = Pattern15,
    LightTrellis = Pattern16,
    Gray125 = Pattern17,
    Gray0625 = Pattern18,
    // LineBgr: ChartStyleFactory.BuildStylePresetOne builds the same table-style formats as its twin AnimationPresetFactory.BuildChartTemplate19A, which sets (FillPattern3)1 (Solid)
    LineBgr = Pattern1,
    // the callers' other names: no number of theirs reaches a file (a view mode, a placement); fresh values after the placeholders
    Default = 19,
    ok = 20,
    // aofn2: StyleFactory.CreatePlainSheet builds the same styles as its twin StyleFactory.BuildTwoCellLabelStyle, which sets FillPattern3.Solid
    aofn2 = Solid,
    // horizontal: no number of its caller's reaches a file; a fresh value after the others
    horizontal = 21
}
