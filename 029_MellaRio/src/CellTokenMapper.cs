using System;
using System.Text;
using System.Xml;

internal partial class CellTokenMapper
{
    internal const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
    internal const string ChartDrawingNamespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";
    internal const string SharedStringsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
    internal const string StylesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
    internal const string WorksheetRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
    internal const string ChartsheetRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";
    internal const string ThemeRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
    internal const string VbaProjectRelationship = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";
    internal const string HyperlinkRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
    internal const string ImageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
    internal const string DrawingRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
    internal const string VmlDrawingRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
    internal const string ChartRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
    internal const string CommentsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
    internal const string PivotCacheDefinitionRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition";
    internal const string PivotTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable";
    internal const string PrinterSettingsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";
    internal const string PivotCacheRecordsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords";
    internal const string ExternalLinkRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink";
    internal const string ExternalLinkPathRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";
    internal const string OleObjectRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
    internal const string ControlRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/control";
    internal const string ChartUserShapesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes";
    internal const string TableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table";
    internal const string ConnectionsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections";
    internal const string PackageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package";
    internal const string UserCustomizationRelationship = "http://schemas.microsoft.com/office/2006/relationships/ui/userCustomization";
    internal const string CustomPropertyRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customProperty";
    internal const string CustomXmlRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXml";
    internal const string UsernamesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/usernames";
    internal const string CustomXmlPropsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXmlProps";
    internal const string RevisionHeadersRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/revisionHeaders";
    internal const string SlicerCacheRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slicerCache";
    internal const string SlicerCacheRelationship2007 = "http://schemas.microsoft.com/office/2007/relationships/slicerCache";
    internal const string SlicerRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slicer";
    internal const string CtrlPropRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";
    internal const string SlicerRelationship2007 = "http://schemas.microsoft.com/office/2007/relationships/slicer";
    internal const string DigitalSignatureOriginRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
    internal const string AttachedToolbarsRelationship = "http://schemas.microsoft.com/office/2006/relationships/attachedToolbars";
    internal const string ExtensibilityRelationship = "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility";
    internal const string QueryTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/queryTable";
    internal const string XmlMapsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/xmlMaps";
    internal const string CustomDataPropsRelationship = "http://schemas.microsoft.com/office/2007/relationships/customDataProps";
    internal const string DiagramNamespace = "http://schemas.openxmlformats.org/drawingml/2006/diagram";
    internal const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
    internal const string XmlContentType = "application/xml";
    internal const string PrinterSettingsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
    internal const string ThemeContentType = "application/vnd.openxmlformats-officedocument.theme+xml";
    internal const string StylesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
    internal const string MacroEnabledWorkbookContentType = "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
    internal const string MacroEnabledTemplateContentType = "application/vnd.ms-excel.template.macroEnabled.main+xml";
    internal const string VbaProjectContentType = "application/vnd.ms-office.vbaProject";
    internal const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
    internal const string TemplateContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
    internal const string ExtendedPropertiesContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
    internal const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    internal const string ChartsheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
    internal const string CommentsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
    internal const string VmlDrawingContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";
    internal const string DrawingContentType = "application/vnd.openxmlformats-officedocument.drawing+xml";
    internal const string ChartContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
    internal const string SharedStringsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
    internal const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";
    internal const string CustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";
    internal const string PivotCacheRecordsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml";
    internal const string PivotCacheDefinitionContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";
    internal const string PivotTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";
    internal const string ActiveXMsContentType = "application/vnd.ms-office.activeX+xml";
    internal const string ActiveXBinaryContentType = "application/vnd.ms-office.activeX";
    internal const string ExternalLinkContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";
    internal const string ExternalLinkLegacyContentType = "application/vnd.ms-excel.externalLink";
    internal const string OleObjectContentType = "application/vnd.openxmlformats-officedocument.oleObject";
    internal const string ChartShapesContentType = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
    internal const string TableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";
    internal const string ConnectionsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";
    internal const string ConnectionsLegacyContentType = "application/vnd.ms-excel.connections";
    internal const string QueryTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml";
    internal const string QueryTableLegacyContentType = "application/vnd.ms-excel.queryTable";
    internal const string VbaProjectSignatureContentType = "application/vnd.ms-office.vbaProjectSignature";
    internal const string DiagramLayoutContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramLayout+xml";
    internal const string DiagramStyleContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramStyle+xml";
    internal const string DiagramDataContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramData+xml";
    internal const string DiagramColorsContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramColors+xml";
    internal const string CustomPropertyContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty";
    internal const string CustomXmlPropertiesContentType = "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";
    internal const string RevisionLogContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionLog+xml";
    internal const string RevisionLogLegacyContentType = "application/vnd.ms-excel.revisionLog";
    internal const string UserNamesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.userNames+xml";
    internal const string UserNamesLegacyContentType = "application/vnd.ms-excel.userNames";
    internal const string RevisionHeadersContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionHeaders+xml";
    internal const string RevisionHeadersLegacyContentType = "application/vnd.ms-excel.revisionHeaders";
    internal const string SlicerCacheContentType = "application/vnd.ms-excel.slicerCache+xml";
    internal const string SlicerContentType = "application/vnd.ms-excel.slicer+xml";
    internal const string ControlPropertiesContentType = "application/vnd.ms-excel.controlproperties+xml";
    internal const string SpreadsheetMlSlicerCacheContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicerCache+xml";
    internal const string SpreadsheetMlSlicerContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicer+xml";
    internal const string DigitalSignatureOriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
    internal const string DigitalSignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
    internal const string AttachedToolbarsContentType = "application/vnd.ms-excel.attachedToolbars";
    internal const string InkContentType = "application/inkml+xml";
    internal const string CustomDataPropertiesContentType = "application/vnd.ms-excel.customDataProperties+xml";
    internal const string OleObjectClassId = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";
    internal const string SpreadsheetMl2009Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
    internal const string ExcelMainNamespace = "http://schemas.microsoft.com/office/excel/2006/main";
    internal static bool IsReady;
    internal static bool IsActive;
    internal static string CachedValue1;
    internal static string CachedValue2;
    internal static string CachedValue3;
    internal static string CachedValue4;

    internal static bool IsPresent(string value)
    {
        return true;
    }

    private static bool IsValidXmlChar(char value, bool escapeLineBreaks)
    {
        bool result;
        try
        {
            if (!escapeLineBreaks)
            {
                char ch = value;
                if ((ch == '\n') || (ch == '\r'))
                {
                    return false;
                }
            }
            int code = Convert.ToInt32(value);
            if ((code >= 0x20) && (code <= 0xd7ff))
            {
                result = false;
            }
            else if ((code >= 0xe000) && (code <= 0xfffd))
            {
                result = false;
            }
            else if ((code <= 0x10000) || (code > 0x10ffff))
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        catch
        {
            result = true;
        }
        return result;
    }

    private static bool IsHexDigit(char value)
    {
        if ((value >= '0') && (value <= '9'))
        {
            return true;
        }
        if ((value >= 'a') && (value <= 'f'))
        {
            return true;
        }
        if ((value >= 'A') && (value <= 'F'))
        {
            return true;
        }
        return false;
    }

    private static string DecodeXmlName(string name, bool escapeLineBreaks)
    {
        if (name == null)
        {
            return name;
        }
        if (name.Length == 0)
        {
            return name;
        }
        StringBuilder sb = new StringBuilder();
        int length = name.Length;
        for (int index = 0; index < length; index++)
        {
            char ch = name[index];
            if (ch == '\t')
            {
                sb.Append(' ');
                continue;
            }
            if (IsValidXmlChar(ch, escapeLineBreaks))
            {
                sb.AppendFormat("_x{0:X}{1}", (int) ch);
                continue;
            }
            if ((ch == '_') && ((index + 6) < length) && (name[index + 1] == 'x') && (name[index + 6] == '_'))
            {
                bool isEscape = true;
                for (int pos = index + 2; pos < index + 6; pos++)
                {
                    if (!IsHexDigit(name[pos]))
                    {
                        isEscape = false;
                        break;
                    }
                }
                if (isEscape)
                {
                    sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    continue;
                }
            }
            sb.Append(ch);
        }
        return sb.ToString();
    }

    internal static string EncodeName(string name)
    {
        if (IsReady)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Length == 0)
            {
                return name;
            }
            return DecodeXmlName(name, false);
        }
        return XmlConvert.EncodeName(name);
    }

    internal static string EncodeNameLenient(string name)
    {
        if (IsReady)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Length == 0)
            {
                return name;
            }
            return DecodeXmlName(name, true);
        }
        return XmlConvert.EncodeName(name);
    }

    private static int GetHexValue(char value)
    {
        switch (value)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                goto Digit;

            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
                goto Letter;
        }
        switch (value)
        {
            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
                goto Letter;
        }
        return -1;
    Digit:
        return (value - '0');
    Letter:
        return (((value | ' ') - 'a') + 10);
    }

    private static string DecodeName(string name)
    {
        if ((name == null) || (name.IndexOf("_x") == -1))
        {
            return name;
        }
        StringBuilder sb = new StringBuilder(name.Length);
        char[] chArray = name.ToCharArray();
        for (int index = 0; index < chArray.Length; index++)
        {
            if ((chArray[index] == '_') && ((index + 6) < chArray.Length) && ((chArray[index + 1] | ' ') == 'x') && (chArray[index + 6] == '_'))
            {
                int code = 0;
                for (int digit = 0; digit < 4; digit++)
                {
                    int value = GetHexValue(chArray[(index + 2) + digit]);
                    if (value == -1)
                    {
                        code = -1;
                        break;
                    }
                    code = (code << 4) | value;
                }
                if (code != -1)
                {
                    if (code != 13)
                    {
                        sb.Append((char) code);
                    }
                    index += 6;
                    continue;
                }
            }
            sb.Append(chArray[index]);
        }
        return sb.ToString();
    }

    internal static string UnescapeName(string name)
    {
        if (name == null)
        {
            return null;
        }
        if (name.Length == 0)
        {
            return name;
        }
        if (IsReady)
        {
            return DecodeName(name);
        }
        return name;
    }

    // called by nothing built; the metric-units flag xho() of the workbook options is held by no built WorkbookOptions2 member
#if MELLARIO_GETPARTNAME_UNUSED
    internal static string GetPartName(Workbook3 book)
    {
        if (book.BookModel().xho())
        {
            return "Unit_Millimeter";
        }
        return "Unit_Inch";
    }
#endif

    internal static string GetKindName(UnderlineStyle style)
    {
        switch (style)
        {
            case UnderlineStyle.None:
            case UnderlineStyle.Single:
            case UnderlineStyle.Double:
            case UnderlineStyle.SingleAccounting:
            case UnderlineStyle.DoubleAccounting:
                return "Unit_Inch";
        }
        return "Unit_Inch";
    }
}
