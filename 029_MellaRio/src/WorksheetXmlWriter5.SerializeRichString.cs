/*
 * Writes spreadsheet XML for a workbook's rich-text strings, table and pivot styles, conditional
 * formats, the indexed color palette and column widths. Rich strings are cut at their font run
 * boundaries, and each piece becomes an r element with an optional run-font element and a text
 * element. Each writer method checks its arguments, then opens its element, writes the children in
 * collection order and closes the element itself, so calls can be nested inside an already open
 * parent. Fonts, styles and palette colors come from the shared workbook field.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class WorksheetXmlWriter5
{
    #region Methods 
    private void SerializeRichString(XmlWriter writer, RichTextString2 richSring) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        if(richSring == null) 
            throw new ArgumentNullException("richSring"); 
        // Runs are normalized first so that GetRuns returns the boundaries this loop relies on.
        // Each key is the start index of a run and each value is its font index.
        richSring.NormalizeRuns(); 
        XlsFontsCollection fonts = workbook.InnerFonts; 
        SortedList<int, int> runs = richSring.GetRuns(); 
        string strValue = richSring.GetText(); 
        string temp = string.Empty; 
        // -1 means no font, so the text before the first run key is written without a run-font
        // element.
        int iPreviousLength = -1; 
        int iLength = 0; 
        int iCurrentIndex = 0; 
        // Each piece ends where the next run starts and is written with the previous run's font.
        // For "Hello World" with runs {5:3}, "Hello" is written without a font and " World" with
        // font 3.
        foreach(KeyValuePair<int, int> run in runs) { 
            iLength = run.Key - iCurrentIndex; 
            temp = strValue.Substring(iCurrentIndex, iLength); 
            SerializeRichString(writer, fonts, temp, iPreviousLength); 
            iPreviousLength = run.Value; 
            iCurrentIndex += iLength; 
        } 
        temp = strValue.Substring(iCurrentIndex); 
        // The tail after the last run key is skipped when empty, so a string ending exactly at a
        // run boundary gets no trailing empty run.
        if(string.IsNullOrEmpty(temp)) 
            return; 
        SerializeRichString(writer, fonts, temp, iPreviousLength); 
    } 
    private void SerializeRichString(XmlWriter writer, XlsFontsCollection fonts, string value, int fontIndex) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        if(fonts == null) 
            throw new ArgumentNullException("fonts"); 
        if(value == null) 
            throw new ArgumentNullException("value"); 
        value = value.Replace(Constants.tag_XmlSpace, @"_x"); 
        writer.WriteStartElement(Constants.tag_R); 
        if(fontIndex != -1) 
        { 
            // The font index is used directly as an index into the workbook font collection.
            IFont font = fonts[fontIndex]; 
            WriteFont(writer, font, Constants.tag_RPr); 
        } 
        writer.WriteStartElement(Constants.tag_Rt); 
        int length = value.Length; 
        // An empty value skips the check and gets no space attribute.
        if(length > 0) 
        { 
            char lastChar = value[length - 1]; 
            // xml:space is set to preserve when the text has a leading or trailing space, or
            // starts or ends with either constant, so readers keep the text as written.
            if( value[0] == ' ' || 
                lastChar == ' ' || 
                value.StartsWith(Constants.tag_XmlSpace) || 
                value.EndsWith(Constants.tag_XmlSpace) || 
                value.EndsWith(Constants.tag_XmlMetadata) || 
                value.StartsWith(Constants.tag_XmlMetadata)) 
                writer.WriteAttributeString(Constants.tag_XmlSpace, Constants.tag_XmlSpaceProperty, null, PreserveValue); 
        } 
        writer.WriteValue(value); 
        writer.WriteEndElement(); 
        writer.WriteEndElement(); 
    } 
    private void WriteTableStyles(XmlWriter writer) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        writer.WriteStartElement(Constants.tag_pivotTableStyles); 
        // The count attribute is taken from the same dictionary that the loop below walks, so it
        // matches the number of child styles written.
        writer.WriteAttributeString(Constants.Attribute_Count, this.workbook.CustomTableStyles.Count.ToString()); 
        writer.WriteAttributeString(Constants.Attribute_DefaultTableStyle, this.workbook.DefaultTableStyleName); 
        writer.WriteAttributeString(Constants.Attribute_DefaultPivotStyle, this.workbook.DefaultPivotStyleName); 
        foreach(KeyValuePair<string, PivotTableStyle> pair in this.workbook.CustomTableStyles) { 
            this.SerializePivotStyle(writer, pair.Key, pair.Value); 
        } 
        writer.WriteEndElement(); 
    } 
    private void SerializePivotStyle(XmlWriter writer, string name, PivotTableStyle value) 
    { 
        if(writer == null) throw new ArgumentNullException("writer"); 
        if(name == null) throw new ArgumentNullException("name"); 
        if(value == null) throw new ArgumentNullException("value"); 
        writer.WriteStartElement(Constants.Element_TableStyle); 
        writer.WriteAttributeString(Constants.Attribute_Name, name); 
        // The table attribute is always the fixed version constant, whatever the style holds.
        writer.WriteAttributeString(Constants.Attribute_Table, Constants.Value_LatestVersion_15); 
        writer.WriteAttributeString(Constants.Attribute_Count, value.Styles.Count.ToString()); 
        foreach(KeyValuePair<PivotTableElement, PivotStyle> elementStyle in value.Styles) { 
            writer.WriteStartElement(Constants.Element_TableStyleElement); 
            // The element type is written as the enum member's name.
            writer.WriteAttributeString(Constants.Attribute_Type, elementStyle.Key.ToString()); 
            writer.WriteAttributeString(Constants.Attribute_DxfId, elementStyle.Value.DxfId.ToString()); 
            writer.WriteEndElement(); 
       } 
       writer.WriteEndElement(); 
    } 
    private void SerializeConditionalFormatings(XmlWriter writer, List<CellStyle6> cfs) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        if(cfs == null) 
            throw new ArgumentNullException("cfs"); 
        writer.WriteStartElement(Constants.ConditionalFormatter); 
        writer.WriteAttributeString(Constants.Attribute_Count, cfs.Count.ToString()); 
        for(int i = 0; i < cfs.Count; i++) 
        { 
            // A temporary conditional format is filled from each cell style and disposed of right
            // after its differential format is written, so each iteration starts from a fresh
            // object.
            XlsConditionalFormat validation = new XlsConditionalFormat(workbook.AppImplementation, workbook); 
            cfs[i].ApplyTo(validation); 
            this.WriteDifferentialFormat(writer, validation, cfs[i]); 
            validation.Dispose(); 
        } 
        writer.WriteEndElement(); 
    } 
    private void WriteColorsIfCustomized(XmlWriter writer) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        // IsPaletteCustomized returns true when every entry matches the defaults, so the palette
        // is written only when at least one color differs.
        if(this.IsPaletteCustomized()) 
            return; 
        writer.WriteStartElement(Constants.ColorPalette); 
        this.WriteColors(writer); 
        writer.WriteEndElement(); 
    } 
    private void WriteColors(XmlWriter writer) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        writer.WriteStartElement(Constants.IndexedColors); 
        Color[] colorPalette = workbook.Palette; 
        for(int i = 0; i < colorPalette.Length; i++) 
        { 
            Color color = colorPalette[i]; 
            // Each palette color is written in palette order, so its position becomes its color
            // index.
            WriteRgbColor(writer, Constants.IndexedColor, (OColor)color); 
        } 
        writer.WriteEndElement(); 
    } 
    private bool IsPaletteCustomized() 
    { 
        List<Color> lstPallete = workbook.InnerPalette; 
        Color[] clrs = XlsWorkbook.DefaultColors; 
        // Starts true, so an empty inner palette counts as matching the defaults.
        bool fResult = true; 
        for(int i = 0, count = lstPallete.Count; i < count; i++) 
        { 
            Color clrInner = lstPallete[i]; 
            Color clr = clrs[i]; 
            if(clrInner.ToArgb() != clr.ToArgb()) 
            { 
                fResult = false; 
                break; 
            } 
        } 
        return fResult; 
    } 
    private void SerializeColumnWidths(XmlWriter writer, XlsWorksheet sheet, Dictionary<int, int> extIndex) 
    { 
        if(writer == null) 
            throw new ArgumentNullException("writer"); 
        if(sheet == null) 
            throw new ArgumentNullException("sheet"); 
        if(extIndex == null) 
            throw new ArgumentNullException("extIndex"); 
        ColumnInfoRecord[] columns = sheet.ColumnInformation; 
        // The cols element is opened only when the first non-null column is found, so a sheet
        // without column records writes no cols element.
        bool fWriteCols = true; 
        double defaultWidth = sheet.DefaultColumnWidth; 
        // Columns are 1-based, running from 1 through MaxColumnCount inclusive.
        for(int i = 1, iMax = workbook.MaxColumnCount + 1; i < iMax; i++) 
        { 
            ColumnInfoRecord column = columns[i]; 
            if(column == null) 
                continue; 
            if(fWriteCols) 
            { 
                writer.WriteStartElement(Constants.ColElement_Name); 
                fWriteCols = false; 
            } 
            // WriteColumnInfo returns the next column index to look at. Subtracting 1 offsets the
            // loop's increment, so the columns it has already covered are skipped.
            i = WriteColumnInfo(writer, column, extIndex, defaultWidth, sheet) - 1; 
        } 
        // Closes cols only if it was opened above.
        if(fWriteCols == false) 
            writer.WriteEndElement(); 
    } 
    #endregion
}
