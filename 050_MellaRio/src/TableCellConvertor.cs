/*
 * Applies a table's built-in style to the cells that fall inside the table. Create copies the
 * worksheet's list objects, sorts them by first row and flattens their first and last rows into
 * one array for binary search. It also fills a static cache of style definitions, shared by all
 * instances, from an embedded XML resource. ComputeCellStyle finds the table holding a cell and
 * works out its header, stripe and total areas. It merges those areas' properties and writes font
 * colour, bold, fill and borders onto a CellStyleBuilder made from the incoming style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using System.IO;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Converter;

internal class WorksheetTableFormatter
{
    /// <summary>
    /// Static cache keyed by built-in style; stays null until the first InitTableCellStyles call
    /// and is never reloaded after that.
    /// </summary>
    private static Dictionary<TableBuiltInStyles, TableStyleDefinition> styles = null;
    /// <summary>
    /// Format patterns applied to a stripe type to form area keys, so "{0}-{0}" with "odd" gives
    /// "odd-odd"; the second and third entries are the same, so that key is merged twice with the
    /// same result.
    /// </summary>
    private static string[] contextMatch = { "", "{0}-{0}", "{0}-{0}" };
    /// <summary>
    /// Maps each of the four outer edges to the name that is formatted into the border property
    /// keys in ComputeCellStyle.
    /// </summary>
    private static Dictionary<BordersLineType, string> borders = new Dictionary<BordersLineType, string>
    {
        { BordersLineType.EdgeLeft, MellaRio.Converter.StringStreamHelper.str189 },
        { BordersLineType.EdgeTop, MellaRio.Converter.StringStreamHelper.str190 },
        { BordersLineType.EdgeRight, MellaRio.Converter.StringStreamHelper.str191 },
        { BordersLineType.EdgeBottom, MellaRio.Converter.StringStreamHelper.str192 }
    };
    private static object lockHelper = new object();

    private Worksheet sheet;
    private List<IListObject> tables;
    /// <summary>
    /// Pairs of first and last rows, one pair per sorted table: table i has its first row at index
    /// 2i and its last row at 2i+1.
    /// </summary>
    private int[] startEndRows;

    private WorksheetTableFormatter()
    {

    }

    /// <summary>
    /// Returns a formatter with null tables when the sheet is null or has no list objects;
    /// ComputeCellStyle then hands back every style unchanged.
    /// </summary>
    public static WorksheetTableFormatter Create(Worksheet sheet)
    {
        WorksheetTableFormatter ret = new WorksheetTableFormatter();
        ret.sheet = sheet;
        if (sheet == null)
            return ret;
        if (sheet.ListObjects == null)
            return ret;
        if (sheet.ListObjects.Count == 0)
            return ret;
        ret.tables = new List<IListObject>(sheet.ListObjects);
        // BinarySearch in ComputeCellStyle needs startEndRows ascending; sorting by first row
        // gives that when tables do not overlap.
        ret.tables.Sort(SortTables);
        ret.startEndRows = new int[ret.tables.Count * 2];
        for (int i = 0; i < ret.tables.Count; ++i)
        {
            ret.startEndRows[i * 2] = ret.tables[i].Location.Row;
            ret.startEndRows[i * 2 + 1] = ret.tables[i].Location.LastRow;
        }

        InitTableCellStyles(sheet);
        return ret;
    }
    private static void InitTableCellStyles(Worksheet sheet)
    {
        // Double-checked locking: the unlocked test skips the lock once loaded, and the second
        // test inside the lock stops a second load by a thread that was waiting.
        if (styles != null)
            return;
        Dictionary<TableBuiltInStyles, TableStyleDefinition> sts;
        lock (lockHelper)
        {
            if (styles != null)
                return;
            sts = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
            try
            {
                System.Reflection.Assembly ass = sheet.GetType().Assembly;
                using (Stream st = ass.GetManifestResourceStream(MellaRio.Converter.StringStreamHelper.str172))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(st);
                    foreach (XmlNode xn in doc.DocumentElement.SelectNodes(MellaRio.Converter.StringStreamHelper.str173))
                    {
                        XmlElement xe = xn as XmlElement;
                        string styleName = xe.GetAttribute(MellaRio.Converter.StringStreamHelper.str174);
                        // Enum.Parse throws on a name the enum lacks; the catch below then ends
                        // loading, keeping the styles parsed so far.
                        TableBuiltInStyles style = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), styleName);
                        Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
                        foreach (XmlNode xn2 in xe.SelectNodes(MellaRio.Converter.StringStreamHelper.str175))
                        {
                            XmlElement xe2 = xn2 as XmlElement;
                            string area = xe2.GetAttribute(MellaRio.Converter.StringStreamHelper.str176);
                            Dictionary<string, string> subDict = new Dictionary<string, string>();
                            foreach (XmlNode xn3 in xe2.SelectNodes(MellaRio.Converter.StringStreamHelper.str177))
                            {
                                XmlElement xe3 = xn3 as XmlElement;
                                // Builds a property-name to value map for each area element, where
                                // later duplicates overwrite earlier ones.
                                subDict[xe3.GetAttribute(MellaRio.Converter.StringStreamHelper.str179)] = xe3.SelectSingleNode(MellaRio.Converter.StringStreamHelper.str180).Value;
                            }
                            dict[area] = subDict;
                        }
                        TableStyleDefinition definition = new TableStyleDefinition();
                        definition.Style = style;
                        definition.CellStyles = dict;
                        sts[style] = definition;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Assigned even after an exception, so a failed or partial load is cached and never
            // retried.
            styles = sts;
        }
    }

    public CellStyle ComputeCellStyle(XlsRange range, CellStyle style)
    {
        if (this.tables == null)
            return style;
        // An exact hit on index k means table k/2. Otherwise the complement is the insertion
        // point, and an odd point means the row lies inside that table. With rows [2,5,10,12], row
        // 4 gives point 1, which is table 0. Row 7 gives point 2, which is even, so it is outside
        // every table. Row 10 is a hit at 2, which is table 1.
        int i = Array.BinarySearch<int>(startEndRows, range.Row);
        if (i < 0)
        {
            i = ~i;
            if ((i % 2) == 0)
                return style;
        }
        i /= 2;
        IListObject t = this.tables[i];
        if (t.BuiltInTableStyle == TableBuiltInStyles.None)
            return style;
        if (t.Location.Column > range.Column)
            return style;
        if (t.Location.LastColumn < range.Column)
            return style;
        // Expects every built-in style used by a table to have been loaded from the resource.
        TableStyleDefinition ts = styles[t.BuiltInTableStyle];
        CellStyle ret = new CellStyleBuilder(style);

        Dictionary<string, string> cssProperties = new Dictionary<string, string>();

        int rowIndex = range.Row - t.Location.Row;

        List<string> stripeTypes = new List<string>();

        // Offsets count from the table's first row. Offset 1, the first row below the header, is
        // labelled "even" and offset 2 "odd". The last row also gets "total" after its stripe, so
        // total properties override stripe ones.
        if (rowIndex == 0)
        {//header
            stripeTypes.Add("header");
        }
        else
        {
            if ((rowIndex % 2) == 1)
                stripeTypes.Add("even");
            else
                stripeTypes.Add("odd");
            if (range.Row == t.Location.LastRow)
            {//total row
                stripeTypes.Add("total");
            }
        }

        // Later area matches overwrite earlier properties through MergeDictionary.
        foreach (string type in stripeTypes)
        {
            foreach (string cont in contextMatch)
            {
                string key = string.Format(cont, type);
                if (!ts.CellStyles.ContainsKey(key))
                    continue;
                Dictionary<string, string> css = ts.CellStyles[key];
                MergeDictionary<string, string>(cssProperties, css);
            }
        }

        IFont defaultFont = range.Workbook.InnerExtFormats[range.Workbook.DefaultXFIndex].Font;
        // The colour is replaced when the font is the workbook default font object, or when its
        // colour still equals the default and a colour property exists.
        if (ReferenceEquals(ret.Font, defaultFont)
            || (ret.Font.Color == defaultFont.Color && cssProperties.ContainsKey(MellaRio.Converter.StringStreamHelper.str185)))
        {
            ret.Font.Color = ColorTranslator.FromHtml(cssProperties[MellaRio.Converter.StringStreamHelper.str185]);
        }
        if (cssProperties.ContainsKey(MellaRio.Converter.StringStreamHelper.str186)
            && cssProperties[MellaRio.Converter.StringStreamHelper.str186] == MellaRio.Converter.StringStreamHelper.str187)
        {
            ret.Font.IsBold = true;
        }
        // An existing fill pattern takes priority, so the table fill applies only to cells with no
        // pattern.
        if (ret.FillPattern == ExcelPatternType.None && cssProperties.ContainsKey(MellaRio.Converter.StringStreamHelper.str188))
        {
            ret.FillPattern = ExcelPatternType.Solid;
            ret.Color = ColorTranslator.FromHtml(cssProperties[MellaRio.Converter.StringStreamHelper.str188]);
        }

        // Each edge forms its presence, line-style and colour keys from templates. An edge that
        // already has a line style keeps it. Otherwise it becomes thin when the style value
        // matches one constant and medium for any other value.
        foreach (KeyValuePair<BordersLineType, string> kp in borders)
        {
            string name = string.Format(MellaRio.Converter.StringStreamHelper.str181, kp.Value);
            string styleKey = string.Format(MellaRio.Converter.StringStreamHelper.str182, kp.Value);
            string styleColorKey = string.Format(MellaRio.Converter.StringStreamHelper.str183, kp.Value);
            if (!cssProperties.ContainsKey(name))
            {
                continue;
            }
            if (ret.Borders[kp.Key].LineStyle != LineStyleType.None)
                continue;
            if (cssProperties[styleKey] == MellaRio.Converter.StringStreamHelper.str184)
            {
                ret.Borders[kp.Key].LineStyle = LineStyleType.Thin;
            }
            else
            {
                ret.Borders[kp.Key].LineStyle = LineStyleType.Medium;
            }
            ret.Borders[kp.Key].Color = ColorTranslator.FromHtml(cssProperties[styleColorKey]);
        }

        return ret;
    }
    /// <summary>
    /// Copies every entry of second into first, so on duplicate keys second's value wins.
    /// </summary>
    private void MergeDictionary<TKey, TValue>(Dictionary<TKey, TValue> first, Dictionary<TKey, TValue> second)
    {
        foreach (KeyValuePair<TKey, TValue> kp in second)
        {
            first[kp.Key] = kp.Value;
        }
    }
    /// <summary>
    /// Orders tables ascending by first row through subtraction of row numbers.
    /// </summary>
    private static int SortTables(IListObject t1, IListObject t2)
    {
        return t1.Location.Row - t2.Location.Row;
    }
}

/// <summary>
/// Holds one built-in style with its area-name to property-name to value maps, as read from the XML
/// resource.
/// </summary>
internal class TableStyleDefinition
{
    private TableBuiltInStyles style;
    public TableBuiltInStyles Style { get { return style; } set { style = value; } }

    private Dictionary<string, Dictionary<string, string>> cellStyles;

    public Dictionary<string, Dictionary<string, string>> CellStyles { get { return cellStyles; } set { cellStyles = value; } }
}
