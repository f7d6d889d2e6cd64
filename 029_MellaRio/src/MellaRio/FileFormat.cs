namespace MellaRio
{
    /// <summary>
    /// Declaration order gives the values, so Xlsb2007 is 0 and Version2016 is 12. Its members
    /// overlap ExcelVersion by name but not by number: Version2007 is 4 in ExcelVersion and 9 here.
    /// </summary>
    public enum FileFormat
    {
        Xlsb2007,
        Xlsb2010,
        ODS,
        CSV,
        XML,
        PDF,
        Bitmap,
        XPS,
        Version97to2003,
        Version2007,
        Version2010,
        Version2013,
        Version2016,
        // The workbook as an HTML page (041 saves this way); XPSFile is the name 061 gives XPS.
        Html,
        XPSFile = XPS
    }
}
