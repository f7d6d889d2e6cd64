// Written from its callers (session 30, MR246): hidden-string hosts the chart, style and sheet readers name and nothing declares.
// Like the other hosts (RecordTableEnumerator.b, spr4076.rzg), a form that passes text returns it, a form that passes
// only a number or a code returns an empty text.

// AnimationPresetFactory.5 (BuildChartTemplate*): spr482.spr1019(spr481.spr1018(n)), the border style name.
internal static class spr481
{
    internal static string spr1018(int index) { return string.Empty; }
}

internal static class spr482
{
    internal static string spr1019(string text) { return text; }
}

// ChartStyleFactory.14 (the chart templates): the border style name its twins pass as "".
internal static class spr2268
{
    internal static readonly string adhc = string.Empty;
}

// SheetXmlReader.8 (ReadRow, ReadCell ...): the attribute names of its lookup tables; the callers ask for strings only.
internal static class OnOurCloud
{
    internal static T smethReplacementForLDToken<T>(int token) { return (T)(object)string.Empty; }
}

// ChartParser.10 (ParseChartSeriesList, ParseDoughnutChart, ParseDataPoints ...): element names by a code.
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts.Records
{
    internal enum BIFFRecordType
    {
        ERR,
        elementTagBCu,
        elementTagBPiw,
        elementTagBUc7,
        elementTagBbLC,
        elementTagBgw466,
        elementTagBng25,
        elementTagBng26,
        elementTagBoHw,
        elementTagBpB8D,
        elementTagBqLd,
        elementTagByWWq,
        elementTagDAUo,
        elementTagDff8w7,
        elementTagDffG,
        elementTagDtvY6,
        elementTagDuYig
    }

    internal static class BIFFRecordHelper
    {
        internal static string GetRecordCode(BIFFRecordType code) { return string.Empty; }
    }
}
