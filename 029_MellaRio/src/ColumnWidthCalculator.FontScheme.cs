// Rest of ColumnWidthCalculator (src/ColumnWidthCalculator.cs), the theme font scheme: the names the theme reader
// (PageReader) and the chart title writer (CellStyleReader.ReadDataElements) give its members.
internal partial class ColumnWidthCalculator
{
    // The two font sets of the scheme (GetAndProcess takes PrimaryNames or AlternateNames).
    internal ExportSettings ayop
    {
        get { return PrimaryNames; }
        set { PrimaryNames = value; }
    }

    internal ExportSettings ayoq
    {
        get { return AlternateNames; }
        set { AlternateNames = value; }
    }

    // The code of a script or culture name (-1 when unknown) and the font name for it.
    internal int ayov(string culture)
    {
        return GetLcid(culture);
    }

    internal string ayot(string format, bool disableCultureMap)
    {
        return GetNameOrDefault(format, disableCultureMap);
    }
}
