/*
 * Save versions numbered 0 to 7 by position; past ODS the numbers differ from FileFormat
 * (Version97to2003 is 3 here, 8 there), so map by name, not by cast.
 */
namespace MellaRio
{
    public enum ExcelVersion
    {
        Xlsb2007,
        Xlsb2010,
        ODS,
        Version97to2003,
        Version2007,
        Version2010,
        Version2013,
        Version2016
    }
}
