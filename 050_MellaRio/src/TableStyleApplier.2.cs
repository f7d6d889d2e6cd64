/*
 * Adds table styling to cell formatting on a worksheet, using built-in table style definitions
 * read from an XML resource embedded in the worksheet's assembly. ForWorksheet copies the sheet's
 * list objects, sorts them by first row and flattens their row spans into one searchable array,
 * then makes sure the shared style dictionary is loaded. ApplyRangeStyle finds the table holding a
 * cell, merges the style elements that match the cell's row position, and fills in font color,
 * bold, fill and borders only where the existing style leaves them unset. The style dictionary is
 * static, shared by all instances and built once under a lock.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


internal class TableStyleApplier
{
    /// <summary>
    /// Null until LoadStyles fills it; after that the same dictionary is kept for the rest of the
    /// process.
    /// </summary>
    private static Dictionary<TableBuiltInStyles, TableStyle> styles;
    /// <summary>
    /// Used as string.Format patterns with a row token as argument; later patterns overwrite
    /// properties merged from earlier ones.
    /// </summary>
    private static string[] elementNameFormats;
    /// <summary>
    /// Gives each border edge a name fragment, from which the keys for that edge's line style and
    /// color are built.
    /// </summary>
    private static Dictionary<BordersLineType, string> borderElements;
    private static object syncRoot = new object();
    private Worksheet worksheet;
    private List<IListObject> tables;
    /// <summary>
    /// Holds two entries per table, at 2i and 2i+1: its first and last row. Tables on rows 3..7 and
    /// 10..12 give [3,7,10,12]. This stays ascending only while table row ranges do not overlap.
    /// </summary>
    private int[] tableRowBounds;
    private static Comparison<IListObject> rowComparison;


    static TableStyleApplier()
    {
        styles = null;
        elementNameFormats = new string[3]
        {
            $"Table{spr1943.s1(1622241301):000}",
            $"Table{spr1943.s1(1622241301):000}   First Row",
            $"Table{spr1943.s1(1622241301):000}   Header Row"
        };

        borderElements = new Dictionary<BordersLineType, string>() 
        {
            {
                BordersLineType.EdgeLeft,
                $"Table{spr1943.s1(1622241301):000}   First Column"
            },

            {
                BordersLineType.EdgeTop,
                $"Table{spr1943.s1(1622241301):000}   Last Column"
            },

            {
                BordersLineType.EdgeRight,
                $"Table{spr1943.s1(1622241301):000}   First Column   Border"
            },

            {
                BordersLineType.EdgeBottom,
                $"Table{spr1943.s1(1622241301):000}   Last Column   Border"
            }
        };
    }

    /// <summary>
    /// Private, so instances come only from ForWorksheet.
    /// </summary>
    private TableStyleApplier()
    {
    }

    public static TableStyleApplier ForWorksheet(Worksheet worksheet)
    {
        TableStyleApplier applier = new TableStyleApplier();
        applier.worksheet = worksheet;
        // With no tables, the tables field stays null and ApplyRangeStyle returns every style
        // unchanged.
        if (worksheet == null || ((XlsWorksheet)worksheet).ListObjects == null || ((XlsWorksheet)worksheet).ListObjects.Count == 0)
        {
            return applier;
        }
        applier.tables = new List<IListObject>(((XlsWorksheet)worksheet).ListObjects);
        List<IListObject> list = applier.tables;
        if (rowComparison == null)
        {
            rowComparison = new Comparison<IListObject>(CompareByRow);
        }
        // The binary search in ApplyRangeStyle needs tables ordered by first row.
        list.Sort(rowComparison);
        applier.tableRowBounds = new int[applier.tables.Count * 2];
        for (int i = 0; i < applier.tables.Count; i++)
        {
            applier.tableRowBounds[i * 2] = applier.tables[i].Location.Row;
            applier.tableRowBounds[i * 2 + 1] = applier.tables[i].Location.LastRow;
        }
        LoadStyles(worksheet);
        return applier;
    }

    private static void LoadStyles(Worksheet worksheet)
    {
        // Double-checked locking: this unlocked check skips the lock once loading has finished,
        // and the check inside the lock stops two threads from both building the dictionary.
        if (styles != null)
        {
            return;
        }
        lock (syncRoot)
        {
            if (styles != null)
            {
                return;
            }
            Dictionary<TableBuiltInStyles, TableStyle> dictionary = new Dictionary<TableBuiltInStyles, TableStyle>();
            try
            {
                Assembly assembly = worksheet.GetType().Assembly;
                using (Stream stream = assembly.GetManifestResourceStream(spr1943.s1(1622241221)))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(stream);
                    // Each style node's attribute is parsed as a TableBuiltInStyles name; its
                    // element nodes become name-to-properties maps, and a repeated name overwrites
                    // the earlier entry.
                    foreach (XmlNode styleNode in xmlDocument.DocumentElement.SelectNodes(spr1943.s1(1622241233)))
                    {
                        XmlElement xmlElement = styleNode as XmlElement;
                        string attribute = xmlElement.GetAttribute(spr1943.s1(1622241245));
                        TableBuiltInStyles key = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), attribute);
                        Dictionary<string, Dictionary<string, string>> elements = new Dictionary<string, Dictionary<string, string>>();
                        foreach (XmlNode elementNode in xmlElement.SelectNodes(spr1943.s1(1622241255)))
                        {
                            XmlElement xmlElement2 = elementNode as XmlElement;
                            string value = xmlElement2.GetAttribute(spr1943.s1(1622241273));
                            Dictionary<string, string> properties = new Dictionary<string, string>();
                            foreach (XmlNode propertyNode in xmlElement2.SelectNodes(spr1943.s1(1622241299)))
                            {
                                XmlElement xmlElement3 = propertyNode as XmlElement;
                                properties[xmlElement3.GetAttribute(spr1943.s1(1622241320))] = xmlElement3.SelectSingleNode(spr1943.s1(1622241330)).Value;
                            }
                            elements[value] = properties;
                        }
                        TableStyle tableStyle = new TableStyle();
                        tableStyle.SetBuiltInStyle(key);
                        tableStyle.SetElements(elements);
                        dictionary[key] = tableStyle;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any failure above is swallowed, and whatever was parsed so far is stored. Loading is
            // not tried again.
            styles = dictionary;
        }
    }

    public CellStyle ApplyRangeStyle(XlsRange range, CellStyle style)
    {
        if (tables == null)
        {
            return style;
        }
        // A hit means the row is a table's first or last row. A miss gives the insertion point,
        // which is odd only between a table's bounds. With [3,7,10,12], row 5 inserts at 1, odd,
        // so table 0. Row 8 inserts at 2, even, so no table. Row 10 is found at 2, which gives
        // table 1.
        int i = Array.BinarySearch(tableRowBounds, range.Row);
        if (i < 0)
        {
            i = ~i;
            if (i % 2 == 0)
            {
                return style;
            }
        }
        i /= 2;
        IListObject table = tables[i];
        if (table.BuiltInTableStyle == TableBuiltInStyles.None)
        {
            return style;
        }
        if (table.Location.Column > range.Column || table.Location.LastColumn < range.Column)
        {
            return style;
        }
        TableStyle tableStyle = styles[table.BuiltInTableStyle];
        // All changes go to this editor built from the incoming style, and it is what gets
        // returned.
        CellStyle result = new CellStyleEditor(style);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Offset of the row inside the table. Offset 0 takes one token. Other rows take a token
        // picked by whether the offset is odd or even, plus one more on the table's last row. For
        // a table starting at row 3, row 6 has offset 3 and takes the odd branch.
        int num = range.Row - table.Location.Row;
        List<string> list = new List<string>();
        if (num == 0)
        {
            list.Add(spr1943.s1(1622241301));
        }
        else
        {
            if (num % 2 == 1)
            {
                list.Add(spr1943.s1(1622241301));
            }
            else
            {
                list.Add(spr1943.s1(1622241301));
            }
            if (range.Row == table.Location.LastRow)
            {
                list.Add(spr1943.s1(1622241301));
            }
        }
        // Tokens and patterns are applied in order, and CopyEntries lets later entries win.
        foreach (string item in list)
        {
            foreach (string format in elementNameFormats)
            {
                string key = string.Format(format, item);
                if (tableStyle.GetElements().ContainsKey(key))
                {
                    CopyEntries(dictionary, tableStyle.GetElements()[key]);
                }
            }
        }
        // The workbook's default font, from its default XF, is used to tell whether the cell's
        // font color was left at the default.
        IFont font = range.Workbook.InnerWorkbook.GetXFById(range.Workbook.DefaultXFIndex).GetFont();
        if (ReferenceEquals(result.GetFont(), font) || (result.GetFont().Color == font.Color && dictionary.ContainsKey(spr1943.s1(1622241301))))
        {
            result.GetFont().Color = ColorTranslator.FromHtml(dictionary[spr1943.s1(1622241301)]);
        }
        if (dictionary.ContainsKey(spr1943.s1(1622241301)) && dictionary[spr1943.s1(1622241301)] == spr1943.s1(1622241301))
        {
            result.GetFont().IsBold = true;
        }
        // The table fill is used only when the cell has no pattern of its own.
        // ColorTranslator.FromHtml parses HTML-style color strings.
        if (result.GetPattern() == ExcelPatternType.None && dictionary.ContainsKey(spr1943.s1(1622241301)))
        {
            result.SetPattern(ExcelPatternType.Solid);
            result.SetBackColor(ColorTranslator.FromHtml(dictionary[spr1943.s1(1622241301)]));
        }
        foreach (KeyValuePair<BordersLineType, string> current in borderElements)
        {
            // Edges that already have a line style keep it. Empty edges get Thin for one stored
            // value and Medium for any other, plus the color from the companion key.
            if (result.GetBorders()[current.Key].LineStyle != LineStyleType.None)
            {
                continue;
            }
            string key = string.Format(spr1943.s1(1622241301), current.Value);
            if (!dictionary.ContainsKey(key))
            {
                continue;
            }
            string styleKey = string.Format(spr1943.s1(1622241301), current.Value);
            string colorKey = string.Format(spr1943.s1(1622241276), current.Value);
            if (dictionary[styleKey] == spr1943.s1(1622241301))
            {
                result.GetBorders()[current.Key].LineStyle = LineStyleType.Thin;
            }
            else
            {
                result.GetBorders()[current.Key].LineStyle = LineStyleType.Medium;
            }
            result.GetBorders()[current.Key].Color = ColorTranslator.FromHtml(dictionary[colorKey]);
        }
        return result;
    }

    /// <summary>
    /// Copies every entry of source into target, replacing values under keys already present.
    /// </summary>
    private void CopyEntries<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
    {
        foreach (KeyValuePair<TKey, TValue> item in source)
        {
            target[item.Key] = item.Value;
        }
    }

    /// <summary>
    /// Orders tables by ascending first row. List.Sort is not stable, so tables with the same first
    /// row keep no fixed order.
    /// </summary>
    private static int CompareByRow(IListObject x, IListObject y)
    {
        return x.Location.Row - y.Location.Row;
    }
}
