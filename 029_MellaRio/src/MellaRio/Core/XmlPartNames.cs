using System;

namespace MellaRio.Core
{
    // Element, attribute and namespace names of the SpreadsheetML parts, as the xlsx part writers
    // (WorksheetXmlWriter5 partials) and readers name them. Where WorksheetXmlWriter5 or CellTokenMapper
    // holds the same name, the member refers to it; the others are the file format's names.

    /// <summary>Names of the workbook part (and the parts it writes through the same helpers).</summary>
    internal static class Tags
    {
        public const string workbook = WorksheetXmlWriter5.WorkbookElement;
        public const string xmlns = "xmlns";
        public const string r = WorksheetXmlWriter5.RelationshipPrefix;
        public const string mc = WorksheetXmlWriter5.MarkupCompatibilityPrefix;
        public const string id = WorksheetXmlWriter5.eId;
        public const string xmlNsSpreadsheetMLMain = WorksheetXmlWriter5.Worksheet;
        public const string xmlNsMarkup = WorksheetXmlWriter5.MarkupCompatibilityNamespace;
        public const string workbookFileVersion = WorksheetXmlWriter5.FileVersion;
        public const string workbookProtection = "workbookProtection";
        public const string workbookPassword = "workbookPassword";
        public const string lockStructure = "lockStructure";
        public const string lockWindows = "lockWindows";
        public const string definedNames = WorksheetXmlWriter5.DefinedNames;
        public const string pivotCaches = "pivotCaches";
        public const string pivotCache = "pivotCache";
    }

    /// <summary>Attribute names of the workbook part.</summary>
    internal static class Attributes
    {
        public const string cacheId = "cacheId";
        public const string applicationName = WorksheetXmlWriter5.AppName;
        public const string lastEdited = WorksheetXmlWriter5.LastEdited;
        public const string lowestEdited = WorksheetXmlWriter5.LowestEdited;
        public const string buildVersion = WorksheetXmlWriter5.RupBuild;
        public const string codeName = WorksheetXmlWriter5.CodeName;
    }

    /// <summary>Names of the sheet part's page breaks and external links, and of the chart sheet drawing size.</summary>
    internal static class XmlConst
    {
        public const string OutputWrongDateArgumentNullMsg = "argument";
        public const string SheetSize = WorksheetXmlWriter5.ExtTag;
        public const string Cx = "cx";
        public const string Cy = "cy";
        public const string RowBrs = WorksheetXmlWriter5.RowBreaksElement;
        public const string ColBrs = WorksheetXmlWriter5.ColBreaksElement;
        public const string Count = WorksheetXmlWriter5.BreakCountAttr;
        public const string ManualBreakCount = WorksheetXmlWriter5.ManualBreakCountAttr;
        public const string RowBreak = WorksheetXmlWriter5.Brk;
        public const string Id = WorksheetXmlWriter5.BreakIdAttr;
        public const string Max = WorksheetXmlWriter5.Max;
        public const string Min = WorksheetXmlWriter5.Min;
        public const string Man = WorksheetXmlWriter5.Man;
        public const string ExternalLink = "externalReference";
        public const string LinkUrl = CellTokenMapper.ExternalLinkRelationship;
        public const string RelNsId = WorksheetXmlWriter5.OfficeDocumentRelation;
    }

    /// <summary>Element and attribute names of drawing anchors and external book parts.</summary>
    internal static class Names
    {
        public const string Anchor = "twoCellAnchor";
        public const string ShapeType = "editAs";
        public const string AlternateContent = "AlternateContent";
        public const string BackSlash = "\\";
        public const string ExternBook = "externalBook";
        public const string Relation = "externalBook";
        public const string Id = WorksheetXmlWriter5.eId;
    }

    /// <summary>Namespaces of the parts (Sheet: the drawing anchors' namespace) and the relation types of an external book's path (file found / missing).</summary>
    internal static class Namespaces
    {
        public const string Main = WorksheetXmlWriter5.Worksheet;
        public const string Sheet = WorksheetXmlWriter5.SpreadsheetDrawingNamespace;
        public const string R = WorksheetXmlWriter5.OfficeDocumentRelation;
        public const string Dom = CellTokenMapper.ExternalLinkPathRelationship;
        public const string Top = "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing";
    }

    /// <summary>The empty element that closes a drawing anchor (ECMA-376 xdr:clientData).</summary>
    internal static class XmlSerializationHelper
    {
        public const string ChildShapes = "clientData";
    }

    /// <summary>Namespaces the worksheet part declares.</summary>
    internal static class Relations
    {
        public const string SpreadsheetDocument = WorksheetXmlWriter5.Worksheet;
        public const string SpreadsheetRelationsDocument = WorksheetXmlWriter5.OfficeDocumentRelation;
        public const string MarkupCompatibility = WorksheetXmlWriter5.MarkupCompatibilityNamespace;
        public const string Spreadsheetml_142006Main = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac";
    }
}

// In the global namespace: MellaRio.Core.Constants is a namespace other files name in their usings.
/// <summary>Names of the styles part and of rich text runs.</summary>
internal static class Constants
{
    public const string EqualSign = "=";
    public const string tag_R = WorksheetXmlWriter5.SharedStringRunElement;
    public const string tag_RPr = WorksheetXmlWriter5.RichText;
    public const string tag_Rt = WorksheetXmlWriter5.SharedStringTextElement;
    public const string tag_XmlSpace = WorksheetXmlWriter5.XmlPrefix;
    public const string tag_XmlSpaceProperty = WorksheetXmlWriter5.SpaceAttr;
    public const string tag_XmlMetadata = "\n";
    public const string tag_pivotTableStyles = WorksheetXmlWriter5.CellTableStyles;
    public const string Attribute_Count = WorksheetXmlWriter5.BreakCountAttr;
    public const string Attribute_DefaultTableStyle = WorksheetXmlWriter5.DefaultTableStyle;
    public const string Attribute_DefaultPivotStyle = WorksheetXmlWriter5.DefaultPivotStyle;
    public const string Element_TableStyle = WorksheetXmlWriter5.TableStyleElement;
    public const string Element_TableStyleElement = WorksheetXmlWriter5.CellTableStyleElement;
    public const string Attribute_Name = WorksheetXmlWriter5.eName;
    public const string Attribute_Table = "table";
    public const string Attribute_Type = WorksheetXmlWriter5.TypeAttribute;
    public const string Attribute_DxfId = "dxfId";
    public const string Value_LatestVersion_15 = "0";
    public const string ConditionalFormatter = WorksheetXmlWriter5.DxfsElement;
    public const string ColorPalette = WorksheetXmlWriter5.Colors;
    public const string IndexedColors = WorksheetXmlWriter5.IndexedColors;
    public const string IndexedColor = WorksheetXmlWriter5.RgbColorElement;
    public const string ColElement_Name = WorksheetXmlWriter5.Cols;
    public const string ExcelRefSchemaUrl = CellTokenMapper.PivotCacheDefinitionRelationship;
}
