/*
 * Applies a worksheet's built-in table (list object) styles to the style of a single cell.
 * FromWorksheet copies the sheet's list objects, sorts them by first row and builds a flat array
 * of first and last rows for binary search. When the sheet has tables, it also loads the style
 * definitions into a static dictionary shared by all managers. ApplyTableStyle finds the table
 * that covers a cell, picks rule keys from the row's place in that table and merges the matching
 * rules. It then sets font colour, bold, fill and borders on a wrapper of the given style, mostly
 * only where the cell has none of its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Spire.License;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using MellaRio;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


internal class TableStyleManager
{
    /// <summary>
    /// Shared by every manager; stays null until the first LoadBuiltInStyles call.
    /// </summary>
    private static Dictionary<TableBuiltInStyles, TableStyleInfo> builtInStyles;
    /// <summary>
    /// Each format is passed to string.Format with a row element name in ApplyTableStyle, and the
    /// result is looked up as a rule key.
    /// </summary>
    private static string[] ruleKeyFormats;
    /// <summary>
    /// Edges that ApplyTableStyle may fill; each value is inserted into the db-border property
    /// names it looks up.
    /// </summary>
    private static Dictionary<BordersLineType, string> borderKeys;
    private static object syncRoot;

    private Worksheet worksheet;
    private List<IListObject> tables;
    /// <summary>
    /// Holds the pairs of first and last rows, in sort order: index 2i is table i's first row and
    /// 2i+1 its last. BinarySearch needs this array to be ascending, so tables are assumed not to
    /// share rows.
    /// </summary>
    private int[] tableRowBounds;
    /// <summary>
    /// Created on first use and then reused by every manager.
    /// </summary>
    private static Comparison<IListObject> rowComparison;

    static TableStyleManager()
    {
        builtInStyles = null;
        ruleKeyFormats = new string[3];
        ruleKeyFormats[0] = "L";
        ruleKeyFormats[1] = "R";
        ruleKeyFormats[2] = "B";
        borderKeys = null;
        syncRoot = new object();
        Dictionary<BordersLineType, string> dictionary = new Dictionary<BordersLineType, string>();
        dictionary.Add(BordersLineType.EdgeLeft, "{0}Border");
        dictionary.Add(BordersLineType.EdgeTop, "{0}Border");
        dictionary.Add(BordersLineType.EdgeRight, "{0}Border");
        dictionary.Add(BordersLineType.EdgeBottom, "{0}Border");
        borderKeys = dictionary;
    }

    /// <summary>
    /// Instances are made only through FromWorksheet.
    /// </summary>
    private TableStyleManager()
    {
    }

    /// <summary>
    /// For a null sheet or a sheet without list objects, tables stays null and ApplyTableStyle
    /// returns every style unchanged.
    /// </summary>
    public static TableStyleManager FromWorksheet(Worksheet sheet)
    {
        TableStyleManager manager = new TableStyleManager();
        manager.worksheet = sheet;
        if (sheet != null && ((XlsWorksheet)sheet).ListObjects != null &&
            ((XlsWorksheet)sheet).ListObjects.Count != 0)
        {
            // The new list copies the references, so sorting does not reorder the sheet's own
            // collection.
            manager.tables = new List<IListObject>(((XlsWorksheet)sheet).ListObjects);
            if (rowComparison == null)
            {
                rowComparison = new Comparison<IListObject>(CompareByRow);
            }
            manager.tables.Sort(rowComparison);
            // Example: tables on rows 2–5 and 9–12 give {2, 5, 9, 12}.
            manager.tableRowBounds = new int[manager.tables.Count * 2];
            for (int i = 0; i < manager.tables.Count; i++)
            {
                manager.tableRowBounds[i * 2] = manager.tables[i].Location.Row;
                manager.tableRowBounds[i * 2 + 1] = manager.tables[i].Location.LastRow;
            }
            LoadBuiltInStyles(sheet);
        }
        return manager;
    }

    /// <summary>
    /// Double-checked locking: the outer test skips the lock once loaded, and the inner test stops
    /// a second thread from loading again. The resource is read from the assembly of the sheet's
    /// runtime type. Each TableStyle's name attribute is parsed to the enum, and each Element's
    /// type attribute keys a map from Property name to text.
    /// </summary>
    private static void LoadBuiltInStyles(Worksheet sheet)
    {
        if (builtInStyles == null)
        {
            lock (syncRoot)
            {
                if (builtInStyles == null)
                {
                    Dictionary<TableBuiltInStyles, TableStyleInfo> styles = new Dictionary<TableBuiltInStyles, TableStyleInfo>();
                    try
                    {
                        Assembly assembly = sheet.GetType().Assembly;
                        using (Stream stream = assembly.GetManifestResourceStream("TableStyles.xml"))
                        {
                            XmlDocument xmlDocument = new XmlDocument();
                            xmlDocument.Load(stream);
                            foreach (XmlNode item in xmlDocument.DocumentElement.SelectNodes("TableStyle"))
                            {
                                XmlElement xmlElement = item as XmlElement;
                                string attribute = xmlElement.GetAttribute("name");
                                TableBuiltInStyles @enum = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), attribute);
                                Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
                                foreach (XmlNode item2 in xmlElement.SelectNodes("Element"))
                                {
                                    XmlElement xmlElement2 = item2 as XmlElement;
                                    string attribute2 = xmlElement2.GetAttribute("type");
                                    Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                                    foreach (XmlNode item3 in xmlElement2.SelectNodes("Property"))
                                    {
                                        XmlElement xmlElement3 = (XmlElement)item3;
                                        // A Property with no text node makes Value throw, and the
                                        // empty catch below stops parsing at that point.
                                        dictionary2[xmlElement3.GetAttribute("name")] = xmlElement3.SelectSingleNode("text()").Value;
                                    }
                                    dictionary[attribute2] = dictionary2;
                                }
                                styles[@enum] = new TableStyleInfo
                                {
                                    Style = @enum,
                                    Rules = dictionary
                                };
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Assigned even after an exception, so a failed load is not retried and only
                    // the styles read before the failure are kept.
                    builtInStyles = styles;
                }
            }
        }
    }

    /// <summary>
    /// Returns the passed style when no table covers the cell or the table has no built-in style.
    /// Otherwise it returns a CellStyleWrapper around it with the table rules added.
    /// </summary>
    public CellStyle ApplyTableStyle(XlsRange range, CellStyle style)
    {
        if (this.tables == null)
        {
            return style;
        }
        // An exact hit at an even index is a first row and at an odd index a last row. On a miss,
        // ~num is the insertion point, and an even point means the row lies between tables. With
        // {2, 5, 9, 12}: row 3 gives ~1, so point 1, table 0; row 7 gives point 2, outside; row 12
        // is found at index 3, table 1.
        int num = Array.BinarySearch(this.tableRowBounds, range.Row);
        if (num < 0)
        {
            num = ~num;
            if (num % 2 == 0)
            {
                return style;
            }
        }
        num /= 2;
        IListObject listObject = this.tables[num];
        if (listObject.BuiltInTableStyle == TableBuiltInStyles.None)
        {
            return style;
        }
        if (listObject.Location.Column > range.Column)
        {
            return style;
        }
        if (listObject.Location.LastColumn < range.Column)
        {
            return style;
        }
        // Throws KeyNotFoundException if this style was not loaded from the resource.
        TableStyleInfo info = TableStyleManager.builtInStyles[listObject.BuiltInTableStyle];
        CellStyle cellStyle = new CellStyleWrapper(style);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // The offset from the table's first row picks the element: 0 is the header, odd offsets
        // give colstripe2 and other even offsets colstripe. A table starting at row 4 makes row 5
        // colstripe2 and row 6 colstripe.
        int num2 = range.Row - listObject.Location.Row;
        List<string> list = new List<string>();
        if (num2 == 0)
        {
            list.Add("headerrow");
        }
        else
        {
            if (num2 % 2 != 1)
            {
                list.Add("colstripe");
            }
            else
            {
                list.Add("colstripe2");
            }
            // Added after the stripe, so on a shared property the lastrow rules overwrite the
            // stripe value when merged.
            if (range.Row == listObject.Location.LastRow)
            {
                list.Add("lastrow");
            }
        }
        foreach (string current in list)
        {
            string[] array = TableStyleManager.ruleKeyFormats;
            for (int j = 0; j < array.Length; j++)
            {
                string format2 = array[j];
                string text = string.Format(format2, current);
                if (info.Rules.ContainsKey(text))
                {
                    this.MergeInto<string, string>(dictionary, info.Rules[text]);
                }
            }
        }
        IFont defaultFont = range.Workbook.GetExtendedFormats().GetFormat(range.Workbook.DefaultXFIndex).GetFont();
        // Reference equality catches a cell still using the default font object. Otherwise the
        // colour is only replaced when it still equals the default and the rules give one.
        if ((object)cellStyle.GetFont() == (object)defaultFont ||
            (cellStyle.GetFont().Color == defaultFont.Color && dictionary.ContainsKey("db-font-color")))
        {
            cellStyle.GetFont().Color = ColorTranslator.FromHtml(dictionary["db-font-color"]);
        }
        if (dictionary.ContainsKey("db-set-bold") && dictionary["db-set-bold"] == "db-bold-on")
        {
            cellStyle.GetFont().IsBold = true;
        }
        // A fill is added only to cells without a pattern of their own.
        if (cellStyle.GetFillPattern() == ExcelPatternType.None && dictionary.ContainsKey("db-set-pattern"))
        {
            cellStyle.SetFillPattern(ExcelPatternType.Solid);
            cellStyle.SetBackgroundColor(ColorTranslator.FromHtml(dictionary["db-set-pattern"]));
        }
        // Only edges with no line style are set, and only when the presence key exists; the line
        // and colour keys are then read directly, so they must be present too. Any line value
        // other than db-border-thin gives Medium.
        foreach (KeyValuePair<BordersLineType, string> border in TableStyleManager.borderKeys)
        {
            if (cellStyle.GetBorders()[border.Key].LineStyle != LineStyleType.None)
            {
                continue;
            }
            string presenceKey = string.Format("db-border-{0}", border.Value);
            if (!dictionary.ContainsKey(presenceKey))
            {
                continue;
            }
            string lineKey = string.Format("db-border-line-{0}", border.Value);
            string colorKey = string.Format("db-border-color-{0}", border.Value);
            if (dictionary[lineKey] == "db-border-thin")
            {
                cellStyle.GetBorders()[border.Key].LineStyle = LineStyleType.Thin;
            }
            else
            {
                cellStyle.GetBorders()[border.Key].LineStyle = LineStyleType.Medium;
            }
            cellStyle.GetBorders()[border.Key].Color = ColorTranslator.FromHtml(dictionary[colorKey]);
        }
        return cellStyle;
    }

    /// <summary>
    /// Copies every source entry into target; on a duplicate key the source value replaces the
    /// existing one.
    /// </summary>
    private void MergeInto<T0, T1>(Dictionary<T0, T1> target, Dictionary<T0, T1> source)
    {
        foreach (KeyValuePair<T0, T1> current in source)
        {
            target[current.Key] = current.Value;
        }
    }

    /// <summary>
    /// Negative when first starts on an earlier row, so the sort is ascending by first row.
    /// </summary>
    private static int CompareByRow(IListObject first, IListObject second)
    {
        return first.Location.Row - second.Location.Row;
    }
}
