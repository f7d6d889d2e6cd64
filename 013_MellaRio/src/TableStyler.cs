/*
 * Applies built-in table styles to cell formats. Create copies a worksheet's tables sorted by
 * first row, records their row bounds, and loads every style definition once from an embedded XML
 * template into a static cache shared by all instances. ApplyCellStyle then finds the table
 * holding a cell and gathers the style properties for header, striped and last rows. It fills in
 * font colour, bold, solid shading and outer borders only where the incoming format leaves them
 * unset. TableStyleDefinition holds one parsed style, and CloneableStyle adds a name and a typed
 * clone to FontSettings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class TableStyler
{
    /// <summary>
    /// Static cache of parsed styles keyed by built-in style, filled once by LoadStyles and shared
    /// by every styler.
    /// </summary>
    private static System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition> styles;
    private static string[] elementPatterns = new string[] { @"{0}FirstRow", @"{0}RowStripe{1}", @"{0}ColumnStripe{1}" };
    /// <summary>
    /// Maps each outer edge to the template key prefix whose Line.Weight, Line.LineStyle and
    /// Line.Color properties style that edge.
    /// </summary>
    private static System.Collections.Generic.Dictionary<MellaRio.BordersLineType, string> borderElements;
    private static object syncRoot = new object();
    private MellaRio.Worksheet worksheet;
    private System.Collections.Generic.List<MellaRio.Core.IListObject> tables;
    /// <summary>
    /// Flattened pairs of first and last row per sorted table, so table i spans rowBounds[2i] to
    /// rowBounds[2i+1].
    /// </summary>
    private int[] rowBounds;
    private static System.Comparison<MellaRio.Core.IListObject> rowComparison;

    static TableStyler()
    {
        var elements = new System.Collections.Generic.Dictionary<MellaRio.BordersLineType, string>();
        elements.Add(MellaRio.BordersLineType.EdgeLeft, "{0}WholeTableBorderLeft");
        elements.Add(MellaRio.BordersLineType.EdgeTop, "{0}WholeTableBorderTop");
        elements.Add(MellaRio.BordersLineType.EdgeRight, "{0}WholeTableBorderRight");
        elements.Add(MellaRio.BordersLineType.EdgeBottom, "{0}WholeTableBorderBottom");
        borderElements = elements;
    }

    private TableStyler()
    {
    }

    /// <summary>
    /// A null sheet or a sheet with no tables leaves tables null, which makes ApplyCellStyle return
    /// every format unchanged; styles are only loaded once a sheet has tables.
    /// </summary>
    public static TableStyler Create(MellaRio.Worksheet sheet)
    {
        TableStyler styler = new TableStyler();
        styler.worksheet = sheet;
        if (sheet == null)
        {
            return styler;
        }
        if (sheet.ListObjects == null)
        {
            return styler;
        }
        bool empty = sheet.ListObjects.Count == 0;
        if (empty)
        {
            return styler;
        }
        styler.tables = new System.Collections.Generic.List<MellaRio.Core.IListObject>(sheet.ListObjects);
        if (rowComparison == null)
        {
            rowComparison = new System.Comparison<IListObject>(CompareByRow);
        }
        // Sorting by first row keeps rowBounds ascending as long as table row ranges do not
        // overlap, which the binary search in ApplyCellStyle relies on.
        styler.tables.Sort(rowComparison);
        styler.rowBounds = new int[styler.tables.Count * 2];
        for (int i = 0; i < styler.tables.Count; i++)
        {
            styler.rowBounds[i * 2] = styler.tables[i].Location.Row;
            styler.rowBounds[i * 2 + 1] = styler.tables[i].Location.LastRow;
        }

        LoadStyles(sheet);
        return styler;
    }

    /// <summary>
    /// Double-checked locking: the unlocked check skips the lock once loaded, and the check inside
    /// stops two threads from both parsing the template.
    /// </summary>
    private static void LoadStyles(MellaRio.Worksheet sheet)
    {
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

            System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition> loaded = new System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition>();
            try
            {
                // The template is read from the assembly that defines the worksheet's type.
                System.Reflection.Assembly assembly = sheet.GetType().Assembly;
                System.IO.Stream stream = assembly.GetManifestResourceStream(@"MellaRio.Config.TableDefaultStyleTemplate.xml");
                using (stream)
                {
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    // With no resolver, external references in the XML are not fetched while
                    // loading.
                    document.XmlResolver = null;
                    document.Load(stream);
                    foreach (System.Xml.XmlNode styleNode in document.DocumentElement.SelectNodes(@"Style"))
                    {
                        System.Xml.XmlElement styleElement = styleNode as System.Xml.XmlElement;
                        string styleName = styleElement.GetAttribute(@"Name");
                        // A style name that is not a member of TableBuiltInStyles throws here,
                        // which ends parsing through the catch below.
                        MellaRio.TableBuiltInStyles builtInStyle = (MellaRio.TableBuiltInStyles)System.Enum.Parse(typeof(MellaRio.TableBuiltInStyles), styleName);
                        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> rules = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
                        foreach (System.Xml.XmlNode ruleNode in styleElement.SelectNodes(@"RangeFormatRule"))
                        {
                            System.Xml.XmlElement ruleElement = ruleNode as System.Xml.XmlElement;
                            string ruleName = ruleElement.GetAttribute(@"Name");
                            System.Collections.Generic.Dictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
                            foreach (System.Xml.XmlNode propertyNode in ruleElement.SelectNodes(@"PropertyValue"))
                            {
                                System.Xml.XmlElement propertyElement = propertyNode as System.Xml.XmlElement;
                                // A repeated Key in one rule keeps its last value.
                                properties[propertyElement.GetAttribute(@"Key")] = propertyElement.SelectSingleNode(@"Value").Value;
                            }

                            rules[ruleName] = properties;
                        }

                        TableStyleDefinition definition = new TableStyleDefinition();
                        definition.BuiltInStyle = builtInStyle;
                        definition.Elements = rules;
                        loaded[builtInStyle] = definition;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // Any exception ends parsing early, yet the styles read so far are still published and
            // never reloaded, so a failed load leaves a partial or empty cache.
            styles = loaded;
        }
    }

    public ExtendedFormat2 ApplyCellStyle(MellaRio.Core.Spreadsheet.XlsRange range, ExtendedFormat2 format)
    {
        if (this.tables == null)
        {
            return format;
        }

        // An exact hit lands on a first or last row. A miss gives the complement of the insertion
        // point, which is odd only inside a table. With bounds [2,5,10,12]: row 3 gives insertion
        // 1, table 0; row 7 gives 2, between tables; row 10 gives hit 2, table 1; row 1 or 13
        // gives 0 or 4, outside.
        int index = System.Array.BinarySearch<int>(this.rowBounds, range.Row);
        if (index < 0)
        {
            index = ~index;
            if (index % 2 == 0)
            {
                return format;
            }
        }

        // Halving maps either bound of a pair to its table, e.g. index 1 (row 5) and 0 (row 2)
        // both give table 0.
        index /= 2;
        MellaRio.Core.IListObject table = this.tables[index];
        if (table.BuiltInTableStyle == MellaRio.TableBuiltInStyles.None)
        {
            return format;
        }

        // The row match alone is not enough; the cell must also lie within the table's columns.
        if (table.Location.Column > range.Column)
        {
            return format;
        }

        if (table.Location.LastColumn < range.Column)
        {
            return format;
        }

        // Throws if the table's style was not loaded into the cache.
        TableStyleDefinition definition = styles[table.BuiltInTableStyle];
        // All changes below go to result, which is returned in place of format.
        ExtendedFormat2 result = new TextRunCopy(format);
        System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
        // Offset 0 is the header; data rows alternate from offset 1, so offset 1 is OddRow and
        // offset 2 EvenRow, and the table's last row also collects LastRow properties.
        int offset = range.Row - table.Location.Row;
        System.Collections.Generic.List<string> elementNames = new System.Collections.Generic.List<string>();
        if (offset == 0)
        {
            elementNames.Add(@"HeaderRow");
        }
        else
        {
            if (offset % 2 == 0)
            {
                elementNames.Add(@"EvenRow");
            }
            else
            {
                elementNames.Add(@"OddRow");
            }

            if (range.Row == table.Location.LastRow)
            {
                elementNames.Add(@"LastRow");
            }
        }

        // MergeInto overwrites existing keys, so properties from later element names, such as
        // LastRow after the stripe, win over earlier ones.
        foreach (string elementName in elementNames)
        {
            foreach (string pattern in elementPatterns)
            {
                string key = System.String.Format(pattern, elementName);
                if (definition.Elements.ContainsKey(key))
                {
                    this.MergeInto<string, string>(values, definition.Elements[key]);
                }
            }
        }

        MellaRio.Core.IFont defaultFont = range.Workbook.InnerExtFormats[range.Workbook.DefaultXFIndex].GetFont();
        // Template colour replaces the font colour only when the cell still has the workbook's
        // default font or its colour, keeping any colour set on the cell.
        if ((result.GetFont() == defaultFont || result.GetFont().Color == defaultFont.Color) && values.ContainsKey(@"Font.Color"))
        {
            result.GetFont().Color = System.Drawing.ColorTranslator.FromHtml(values[@"Font.Color"]);
        }

        if (values.ContainsKey(@"Font.Bold"))
        {
            // Only the exact text True sets bold; bold already set on the font is never cleared.
            if (values[@"Font.Bold"] == @"True")
            {
                result.GetFont().IsBold = true;
            }
        }

        // Shading is added only to cells with no fill pattern, and always as a solid fill.
        if (result.FillPattern == MellaRio.ExcelPatternType.None && values.ContainsKey(@"Shading.BackgroundPatternColor"))
        {
            result.FillPattern = MellaRio.ExcelPatternType.Solid;
            result.Color = System.Drawing.ColorTranslator.FromHtml(values[@"Shading.BackgroundPatternColor"]);
        }

        foreach (KeyValuePair<BordersLineType, string> entry in borderElements)
        {
            // Edges that already have a line style keep it.
            if (result.Borders[entry.Key].LineStyle != LineStyleType.None)
            {
                continue;
            }

            string weightKey = String.Format(@"{0}.Line.Weight", entry.Value);
            if (!values.ContainsKey(weightKey))
            {
                continue;
            }

            string styleKey = String.Format(@"{0}.Line.LineStyle", entry.Value);
            string colorKey = string.Format(@"{0}.Line.Color", entry.Value);
            // Once a weight key is present, the matching LineStyle and Color keys must exist too,
            // or the lookups throw; Continuous maps to a thin line and any other value to medium.
            if (values[styleKey] == @"Continuous")
            {
                result.Borders[entry.Key].LineStyle = LineStyleType.Thin;
            }
            else
            {
                result.Borders[entry.Key].LineStyle = LineStyleType.Medium;
            }

            result.Borders[entry.Key].Color = System.Drawing.ColorTranslator.FromHtml(values[colorKey]);
        }

        return result;
    }

    /// <summary>
    /// Copies every source entry into target, replacing values for keys already present.
    /// </summary>
    private void MergeInto<TKey, TValue>(System.Collections.Generic.Dictionary<TKey, TValue> target, System.Collections.Generic.Dictionary<TKey, TValue> source)
    {
        foreach (System.Collections.Generic.KeyValuePair<TKey, TValue> entry in source)
        {
            target[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// Orders tables by first row through subtraction of row numbers.
    /// </summary>
    private static int CompareByRow(MellaRio.Core.IListObject first, MellaRio.Core.IListObject second)
    {
        return first.Location.Row - second.Location.Row;
    }
}

internal class TableStyleDefinition
{
    private MellaRio.TableBuiltInStyles builtInStyle;
    /// <summary>
    /// Maps each rule name from the template to its property keys and values.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> elements;

    public MellaRio.TableBuiltInStyles BuiltInStyle
    {
        get
        {
            return builtInStyle;
        }
        set
        {
            builtInStyle = value;
        }
    }

    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> Elements
    {
        get
        {
            return elements;
        }
        set
        {
            elements = value;
        }
    }
}

internal class CloneableStyle : FontSettings
{
    private string name;

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// The cast requires the clone to be a CloneableStyle, or it throws.
    /// </summary>
    internal CloneableStyle CloneStyle()
    {
        return (CloneableStyle)((System.ICloneable)this).Clone();
    }
}
