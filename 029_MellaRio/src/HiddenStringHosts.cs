// Written from its callers: hidden-string hosts the chart, style and sheet readers name and nothing declares.
// Like the other hosts (RecordTableEnumerator.b, spr4076.rzg), a form that passes text returns it, a form that passes
// only a number or a code returns an empty text.

// AnimationPresetFactory.BuildChartTemplate19A (BuildChartTemplate*): spr482.spr1019(spr481.spr1018(n)), the border style name.
internal static class spr481
{
    internal static string spr1018(int index) { return string.Empty; }
}

internal static class spr482
{
    internal static string spr1019(string text) { return text; }
}

// ChartStyleFactory.CreateBarChartTemplate (the chart templates): the border style name its twins pass as "".
internal static class spr2268
{
    internal static readonly string adhc = string.Empty;
}

// SheetXmlReader.ReadRow (ReadRow, ReadCell ...): the attribute names of its lookup tables; the callers ask for strings only.
internal static class OnOurCloud
{
    internal static T smethReplacementForLDToken<T>(int token) { return (T)(object)string.Empty; }
}

// ChartParser.ParseChartSeriesList (ParseChartSeriesList, ParseDoughnutChart, ParseDataPoints ...): element names by a code.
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

// TextLayout, TextElement (MellaRio.Wpf.11), ShapeConverter.ApplyRichText: the kind of a laid-out text piece. No file fixes a
// number: fresh values, Normal (a word) the default of TextElement.Mode.
internal enum TextAlignment2
{
    Normal,
    NewLine,
    Space,
    Left,
    Right,
    Justify
}

// BlipStoreEntry (BlipType, the bitmap and metafile lists), BitmapBlipRecord: the blip store entry's type, the record
// instance of OfficeArtFBSE; values of MSOBLIPTYPE (MS-ODRAW 2.4.1).
internal enum MsoBlipType
{
    msoblipEMF = 0x02,
    msoblipWMF = 0x03,
    msoblipPICT = 0x04,
    msoblipJPEG = 0x05,
    msoblipPNG = 0x06,
    msoblipDIB = 0x07
}

// SheetReader (its attribute lookup table): the attribute names by a number.
internal static class spr1058
{
    internal static string akvw(int index) { return string.Empty; }
}

// GraphicsHelper (DefaultFont, the padding pattern): texts by a number.
internal static class spr6787
{
    internal static string vsg(int index) { return string.Empty; }
}

// SheetXmlReader3 (the external-book readers): element and attribute names.
internal static class afdg
{
    internal static readonly string a = string.Empty;
    internal static readonly string ad = string.Empty;
    internal static readonly string av = string.Empty;
    internal static readonly string aw = string.Empty;
    internal static readonly string ax = string.Empty;
    internal static readonly string ay = string.Empty;
    internal static readonly string az = string.Empty;
    internal static readonly string r = string.Empty;
    internal static readonly string t = string.Empty;
}
