/// <summary>
/// Three members, 0 to 2. default(ContentMode) is Mode0.
/// </summary>
internal enum ContentMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    // Where the chart was read from: the .xls chart records (SpreadsheetRecordReader.ReadRecords sets Chart;
    // SpreadsheetShape tests File95 for the .xls label defaults), or the chart part of an .xlsx (WorksheetXmlReader2 sets Master).
    Chart = Mode1,
    File95 = Mode1,
    Master = Mode2,
}
