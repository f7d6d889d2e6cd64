// Written from its callers: the element and attribute names the styles, shared strings and
// defined names readers of WorksheetXmlReader.ReadDefinedNames compare with. Each is the name the xlsx writer WorksheetXmlWriter5
// writes (ECMA-376 Part 1, 18.8 styles, 18.4 shared strings, 18.2 workbook); reader is the readers' argument name.
namespace MellaRio.Core.Parsing
{
    internal static class FastStrings
    {
        public const string reader = "reader";
        public const string styleSheet = WorksheetXmlWriter5.StyleSheetElement;
        public const string numFmts = WorksheetXmlWriter5.NumFmts;
        public const string fonts = WorksheetXmlWriter5.FontsElement;
        public const string fills = WorksheetXmlWriter5.Fills;
        public const string borders = WorksheetXmlWriter5.BordersElement;
        public const string cellStyleXfs = WorksheetXmlWriter5.CellStyleXfs;
        public const string cellXfs = WorksheetXmlWriter5.CellXfs;
        public const string cellStyles = WorksheetXmlWriter5.CellStylesElement;
        public const string dxfs = WorksheetXmlWriter5.DxfsElement;
        public const string colors = WorksheetXmlWriter5.Colors;
        public const string tableStyles = WorksheetXmlWriter5.CellTableStyles;
        public const string tableStyle = WorksheetXmlWriter5.TableStyleElement;
        public const string tableStyleElement = WorksheetXmlWriter5.CellTableStyleElement;
        public const string name = WorksheetXmlWriter5.eName;
        public const string type = WorksheetXmlWriter5.TypeAttribute;
        // The differential format of a table style element (tableStyleElement dxfId, 18.8.83).
        public const string pivotDxfId = "dxfId";
        public const string definedNames = WorksheetXmlWriter5.DefinedNames;
        public const string sst = WorksheetXmlWriter5.SharedStringTableElement;
        public const string si = WorksheetXmlWriter5.SharedStringItemElement;

        // Conditional formats (18.3.1: cfRule, colorScale, iconSet, cfvo, color; x14 cfIcon, iconSet custom) as
        // WorksheetXmlReader.ReadColorScale reads them; gte="0" turns the greater-or-equal test of a cfvo off.
        public const string rule = ConditionalFormatNames.RULE;
        public const string colorScale = ConditionalFormatNames.ColorScaleType;
        public const string iconSet = ConditionalFormatNames.IconSetType;
        public const string cfvo = ConditionalFormatNames.CfvoElement;
        public const string color = WorksheetXmlWriter5.FontColorElement;
        public const string cfIcon = "cfIcon";
        public const string iconId = "iconId";
        public const string custom = "custom";
        public const string percent = ConditionalFormatNames.PERCENT;
        public const string reverse = ConditionalFormatNames.REVERSE;
        public const string showValue = ConditionalFormatNames.ShowValueAttribute;
        public const string val = WorksheetXmlWriter5.Value;
        public const string gte = ConditionalFormatNames.GteOperator;
        public const string zero = "0";

        // Print options and page margins of a sheet (18.3.1.70, 18.3.1.62).
        public const string printOptions = "printOptions";
        public const string gridLines = "gridLines";
        public const string headings = "headings";
        public const string horizontalCentered = "horizontalCentered";
        public const string verticalCentered = "verticalCentered";
        public const string pageMargins = "pageMargins";
    }
}
