/// <summary>
/// Values run 0 to 10 without gaps. default(CellStyle13) is Style0.
/// </summary>
internal enum CellStyle13
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    Style6 = 6,
    Style7 = 7,
    Style8 = 8,
    Style9 = 9,
    Style10 = 10,
    // data validation IME mode, on the codes PacketCodec reads ([MS-XLS] DV mdImeMode: 0 no control ... 10 half hangul)
    NoControl = Style0,
    On = Style1,
    Off = Style2,
    Disable = Style3,
    Hiragana = Style4,
    FullKatakana = Style5,
    HalfKatakana = Style6,
    FullAlpha = Style7,
    HalfAlpha = Style8,
    FullHangul = Style9,
    HalfHangul = Style10,
    // the Pgc_ names as ObjectSerializer writes them (0, 1, 2: the codes of no control, on, off)
    Pgc_Default = NoControl,
    Pgc_Table = On,
    Pgc_Section = Off
}
