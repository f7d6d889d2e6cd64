/// <summary>
/// Three members, 0 to 2. default(BlockMode) is Mode0.
/// </summary>
internal enum BlockMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    // the chart print size ([MS-XLS] PrintSize, record 0x33 as SpreadsheetRecordReader reads it and ModePacket writes it):
    // 1 full page, 2 fit (the readers' screen-size / proportional), 3 custom (the readers' fit-to-page); on the file codes
    FullPage = Mode1,
    Fit = Mode2,
    Custom = 3,
    ScreenSize = Fit,
    FitToPage = Custom,
}
