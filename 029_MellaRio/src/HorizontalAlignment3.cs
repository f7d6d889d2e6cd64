/// <summary>
/// Three members, 0 to 2. default(HorizontalAlignment3) is Align0.
/// </summary>
internal enum HorizontalAlignment3
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    // the alignment as FontInfo2.Alignment reads its two style bits (0 left, 1 right, 2 center)
    Left = 0,
    Right = 1,
    Center = 2,
    // the external path kinds as CellTokenMapper.ParseTokenKind4 reads their codes (0 extern path, 1 startup, 2 relative, 3 volume, 4 doc path, 5 two-ext file)
    wrfExternPath = 0,
    wrfStartup = 1,
    wrfRelative = 2,
    wrfVolume = 3,
    wrfDocPath = 4,
    wrfTwoExtFile = 5
}
