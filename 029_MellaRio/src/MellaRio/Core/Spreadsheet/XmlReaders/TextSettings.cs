// Class held by no folder: the run (font) properties read from a DrawingML a:rPr / a:defRPr element, written
// from its callers (ShapeXmlReader reads them; the chart, axis and style readers apply the ones that are set).
// A property left null was not in the file.
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.XmlReaders
{
    internal class TextSettings
    {
        public string FontName;
        // Font name as written in the file, before ShapeXmlReader resolves theme font names.
        public string ActualFontName;
        public float? FontSize;
        public bool? Bold;
        public bool? Italic;
        public bool? Striked;
        public string StrikeType;
        public bool? Underline;
        public string UnderlineType;
        public Color? UnderlineColor;
        public Color? FontColor;
        public string Language;
        public bool? HasLatin;
        public bool? HasComplexScripts;
        public bool? HasEastAsianFont;
    }
}
