/*
 * Applies a worksheet's built-in table styles to individual cell formats. ForWorksheet takes the
 * sheet's list objects, sorts them by first row and records each table's first and last rows in a
 * flat array. If there is at least one table, it also loads, once per process, a shared map from
 * built-in style to element formats out of an embedded XML resource. ApplyTableStyle then finds
 * the table holding a cell by binary search. It merges the format entries of the style elements
 * that match the cell's row position. It fills font color, bold, fill and borders only where the
 * incoming format leaves them unset or at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Linq;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableStyleApplier
{
    Worksheet worksheet;
    List<IListObject> _tables;
    /// <summary>
    /// Pairs of first and last row per table in sorted order: entry 2i is table i's first row and
    /// 2i+1 its last, so the array must stay ascending for the binary search.
    /// </summary>
    int[] _ranges;
    /// <summary>
    /// Shared by every instance; stays null until DoStyles publishes a map.
    /// </summary>
    static Dictionary<TableBuiltInStyles, TableStyleInfo> _styles = null;
    /// <summary>
    /// Used in ApplyTableStyle as format strings with a row element name as the argument; none
    /// holds a placeholder, so each formats to itself.
    /// </summary>
    static string[] _styleElements = new string[] {
        "firstColumnStripe",
        "secondColumnStripe",
        "lastColumn"
    };

    static object syncObject = new object();
    /// <summary>
    /// Each outer edge maps to the prefix of its element keys; for example, EdgeLeft reads
    /// "firstColumnBorder", "firstColumnBorderStyle" and "firstColumnBorderColor".
    /// </summary>
    static Dictionary<BordersLineType, String> _lineTypeMap = new Dictionary<BordersLineType, String>()
        {
            {BordersLineType.EdgeLeft, "firstColumn"},
            {BordersLineType.EdgeTop, "firstRow"},
            {BordersLineType.EdgeRight, "lastColumn"},
            {BordersLineType.EdgeBottom, "lastRow"}
        };

    private TableStyleApplier()
    {
    }

    /// <summary>
    /// With no sheet or no tables, _tables stays null, so ApplyTableStyle returns every format
    /// unchanged and no styles are loaded.
    /// </summary>
    public static TableStyleApplier ForWorksheet(Worksheet sheet)
    {
        TableStyleApplier tableImpl = new TableStyleApplier();
        tableImpl.worksheet = sheet;
        if (null == sheet
            || null == sheet.ListObjects
            || 0 == sheet.ListObjects.Count)
            return tableImpl;
        tableImpl._tables = new List<IListObject>(
            sheet.ListObjects);
        tableImpl._tables.Sort(CompareIListObject);

        tableImpl._ranges = new int[tableImpl._tables.Count * 2];
        for (int i = 0; i < tableImpl._tables.Count; ++i)
        {
            // Tables on rows 2–5 and 10–12 give {2, 5, 10, 12}.
            tableImpl._ranges[i * 2] = tableImpl._tables[i].Location.Row;
            tableImpl._ranges[i * 2 + 1] = tableImpl._tables[i].Location.LastRow;
        }

        DoStyles(sheet);
        return tableImpl;
    }

    /// <summary>
    /// Uses double-checked locking: the outer test skips the lock once loaded, and the inner test
    /// stops a second thread from loading again. Any exception ends parsing but still publishes
    /// what was read so far, and the load is never retried.
    /// </summary>
    private static void DoStyles(Worksheet sheet)
    {
        if (null != _styles)
            return;

        lock (syncObject)
        {
            if (null != _styles)
                return;

            // The map is built locally and assigned only at the end, so other threads never see a
            // half-filled map.
            Dictionary<TableBuiltInStyles, TableStyleInfo> styles =
                new Dictionary<TableBuiltInStyles, TableStyleInfo>();
            try
            {
                Assembly assembly = sheet.GetType().Assembly;
                using (Stream stream = assembly.GetManifestResourceStream(
                    "MellaRio.styles.xml"))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(stream);
                    foreach (XmlNode styleNode in document.DocumentElement.SelectNodes("style"))
                    {
                        XmlElement styleElement = styleNode as XmlElement;
                        string styleName = styleElement.GetAttribute("Name");
                        // A name that isn't a TableBuiltInStyles member throws, and the catch
                        // below stops the load at that style.
                        TableBuiltInStyles style = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), styleName);
                        Dictionary<string, Dictionary<string, string>> styleInfo =
                            new Dictionary<string, Dictionary<string, string>>();
                        foreach (XmlNode elementTemplateNode in styleElement.SelectNodes("elementTemplate"))
                        {
                            XmlElement element = elementTemplateNode as XmlElement;
                            Dictionary<string, string> elementInfo = new Dictionary<string, string>();
                            foreach (XmlNode fomatNode in element.SelectNodes("format"))
                            {
                                XmlElement formatElement = fomatNode as XmlElement;
                                elementInfo[formatElement.GetAttribute("Name")] =
                                    formatElement.SelectSingleNode("value").Value;
                            }
                            // A repeated template name replaces the earlier one.
                            styleInfo[element.GetAttribute("Name")] = elementInfo;
                        }

                        TableStyleInfo elementFormat = new TableStyleInfo();
                        elementFormat.SetBuiltInStyle(style);
                        elementFormat.SetElementStyles(styleInfo);

                        styles[style] = elementFormat;
                    }
                }
            }
            catch (Exception)
            {
            }
            _styles = styles;
        }
    }

    public CellFormat ApplyTableStyle(XlsRange range, CellFormat styleInfo)
    {
        if (null == _tables)
        {
            return styleInfo;
        }

        // An exact hit on a first row (even index) or a last row (odd index) halves to that table.
        // On a miss, ~index is the insertion point: odd means between a first and a last row, so
        // inside a table; even means outside every table. With {2, 5, 10, 12}, row 3 gives 1,
        // which is table 0, and row 7 gives 2, which is outside.
        int index = Array.BinarySearch(_ranges, range.Row);
        if (index < 0)
        {
            index = ~index;
            if (index % 2 == 0)
                return styleInfo;
        }

        index /= 2;
        IListObject table = _tables[index];
        if (table.BuiltInTableStyle == TableBuiltInStyles.None)
            return styleInfo;
        // The row search ignores columns, so the cell must also fall within the table's column
        // span.
        if (table.Location.Column > range.Column)
            return styleInfo;
        if (table.Location.LastColumn < range.Column)
            return styleInfo;

        TableStyleInfo elementFormats = _styles[table.BuiltInTableStyle];
        CellFormat newStyle = new CellFormatCopy(styleInfo);
        Dictionary<String, String> elementInfo = new Dictionary<string, string>();
        // Offset 0 is the header and uses "firstRow". Odd offsets add "Stripe" and even ones
        // "Row{0}". The table's last row also adds "lastRow", whose entries are merged after and
        // override the others. With rows 2–5, row 3 gives Stripe, and row 5 gives Stripe then
        // lastRow.
        int row = range.Row - table.Location.Row;
        List<String> rowIndex = new List<string>();

        if (row == 0)
        {
            rowIndex.Add("firstRow");
        }
        else
        {
            if (row % 2 == 1)
                rowIndex.Add("Stripe");
            else
                rowIndex.Add("Row{0}");

            if (range.Row == table.Location.LastRow)
                rowIndex.Add("lastRow");
        }

        // Entries are merged in order, so later row keys and later element names win on shared
        // format names; element names absent from the style are skipped.
        foreach (String index1 in rowIndex)
        {
            foreach (string index2 in _styleElements)
            {
                String key64 = String.Format(index2, index1);
                if (!elementFormats.GetElementStyles().ContainsKey(key64))
                    continue;
                ReviseElementInfo<string, string>(
                    elementInfo,
                    elementFormats.GetElementStyles()[key64]);
            }
        }

        MellaRio.Core.Spreadsheet.Collections.XlsXFsCollection xfs =
            range.Workbook.InnerXFsCollection;
        MellaRio.Core.IFont defaultFont =
            xfs.GetAt(range.Workbook.DefaultXFIndex).GetFont();

        // Font color is set only when the font is the workbook's default font object, or has the
        // same color.
        if ((ReferenceEquals(newStyle.Font, defaultFont) ||
            newStyle.Font.Color == defaultFont.Color) &&
            elementInfo.ContainsKey("fontColor"))
        {
            newStyle.Font.Color = ColorTranslator.FromHtml(elementInfo["fontColor"]);
        }

        if (elementInfo.ContainsKey("fontBold") && elementInfo["fontBold"] == "true")
            newStyle.Font.IsBold = true;

        // A fill is added only to cells with no pattern, and it is always solid.
        if (newStyle.FillPattern == ExcelPatternType.None &&
            elementInfo.ContainsKey("fillColor"))
        {
            newStyle.FillPattern = ExcelPatternType.Solid;
            newStyle.Color = ColorTranslator.FromHtml(elementInfo["fillColor"]);
        }

        // Only edges with no line are styled, and only when the element info has the
        // "{prefix}Border" key. The matching style and color keys must then exist, or the indexer
        // throws. "thin" gives Thin; any other value gives Medium.
        foreach (KeyValuePair<BordersLineType, String> index2 in _lineTypeMap)
        {
            if (newStyle.Borders[index2.Key].LineStyle != LineStyleType.None)
                continue;

            String key64 = String.Format("{0}Border", index2.Value);
            if (!elementInfo.ContainsKey(key64))
                continue;

            String styleKey64 = String.Format("{0}BorderStyle", index2.Value);
            String colorKey64 = String.Format("{0}BorderColor", index2.Value);

            if (elementInfo[styleKey64] == "thin")
                newStyle.Borders[index2.Key].LineStyle = LineStyleType.Thin;
            else
                newStyle.Borders[index2.Key].LineStyle = LineStyleType.Medium;

            newStyle.Borders[index2.Key].Color =
                ColorTranslator.FromHtml(
                elementInfo[colorKey64]);
        }
        return newStyle;
    }

    /// <summary>
    /// Copies every entry of newInfo into oldInfo, replacing values whose keys are already there.
    /// </summary>
    private void ReviseElementInfo<T0, T1>(
        Dictionary<T0, T1> oldInfo, Dictionary<T0, T1> newInfo)
    {
        foreach (KeyValuePair<T0, T1> item in newInfo)
            oldInfo[item.Key] = item.Value;
    }

    /// <summary>
    /// Orders ascending by first row, which is the order the row array and binary search need.
    /// </summary>
    static int CompareIListObject(
        IListObject left,
        IListObject right)
    {
        return left.Location.Row - right.Location.Row;
    }
}

/// <summary>
/// One built-in style and its map from element name to format name and value, as filled by
/// DoStyles.
/// </summary>
internal class TableStyleInfo
{
    TableBuiltInStyles _type;
    Dictionary<String, Dictionary<String, String>> _elementInfo;

    public TableBuiltInStyles GetBuiltInStyle()
    {
        return _type;
    }

    public void SetBuiltInStyle(TableBuiltInStyles value)
    {
        _type = value;
    }

    public Dictionary<String, Dictionary<String, String>> GetElementStyles()
    {
        return _elementInfo;
    }

    public void SetElementStyles(Dictionary<String, Dictionary<String, String>> value)
    {
        _elementInfo = value;
    }
}
