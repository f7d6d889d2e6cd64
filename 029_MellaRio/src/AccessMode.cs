internal enum AccessMode
{
    Read,
    Write,
    ReadWrite,
    // data validation error style (MS-XLS DV errStyle: 0 stop, 1 warning, 2 information; Default = stop, SharedFormula's clean state);
    // the Drf_ names as ObjectSerializer writes them (Footnote 0, Endnote 16, All 32: the same bits as PacketCodec's stop/warning/information)
    Stop = 0,
    Warning = 1,
    Information = 2,
    Default = Stop,
    Drf_Footnote = Stop,
    Drf_Endnote = Warning,
    Drf_All = Information,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Gradient = 3,
    None = 4,
    Pattern = 5,
    Protected = 6,
    Texture = 7
}
