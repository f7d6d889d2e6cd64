/*
 * Layers the built-in style of the table covering a cell onto that cell's existing style: font
 * colour, bold, solid fill and outer borders, each applied only where the cell lacks its own.
 * ForWorksheet snapshots the sheet's tables sorted by first row and flattens their row bounds into
 * one array. It also fills a process-wide style cache parsed once from an embedded XML resource.
 * ApplyCellFormat binary-searches those bounds, picks table parts from the cell's row offset and
 * merges their settings.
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

/// <summary>
/// Applies the formatting of a sheet's built-in table styles to the cells inside those tables.
/// </summary>
internal class TableStyleApplier
{
    /// <summary>
    /// Process-wide cache shared by every instance; it stays null until the first LoadTableStyles
    /// call publishes it under lockobj.
    /// </summary>
    private static Dictionary<TableBuiltInStyles, TableStyleDefinition> tableStyles = null;
    /// <summary>
    /// Three format strings; each part name is substituted into every one of them to form the keys
    /// of setting groups.
    /// </summary>
    private static readonly string[] KeyFormats = new string[] { "", "", "" };
    /// <summary>
    /// Maps the four outer edges to the names used to build their setting keys.
    /// </summary>
    private static readonly Dictionary<BordersLineType, string> BorderNames = new Dictionary<BordersLineType, string>
    {
        { BordersLineType.EdgeLeft, "" },
        { BordersLineType.EdgeTop, "" },
        { BordersLineType.EdgeRight, "" },
        { BordersLineType.EdgeBottom, "" }
    };
    private static readonly object lockobj = new object();

    private Worksheet sheet;
    private List<IListObject> tables;
    /// <summary>
    /// The first and last row of each table, in table order, so an odd insertion point means the
    /// row lies inside a table.
    /// </summary>
    private int[] rowPoints;

    private TableStyleApplier()
    {
    }

    public static TableStyleApplier ForWorksheet(Worksheet sheet)
    {
        TableStyleApplier applier = new TableStyleApplier();
        applier.sheet = sheet;
        // With no sheet or no tables, tables stays null and ApplyCellFormat returns every style
        // unchanged.
        if (sheet == null)
            return applier;
        var listObjects = ((XlsWorksheet)sheet).ListObjects;
        if (listObjects == null || ((ICollection<IListObject>)listObjects).Count == 0)
            return applier;

        applier.tables = new List<IListObject>((IEnumerable<IListObject>)listObjects);
        // The row-bounds array is ascending only when tables occupy disjoint rows, which
        // BinarySearch relies on.
        applier.tables.Sort(CompareByRow);//sort for BinarySearch

        applier.rowPoints = new int[applier.tables.Count * 2];
        for (int i = 0; i < applier.tables.Count; i++)
        {
            applier.rowPoints[i * 2] = applier.tables[i].Location.Row;
            applier.rowPoints[i * 2 + 1] = applier.tables[i].Location.LastRow;
        }
        LoadTableStyles(sheet);
        return applier;
    }

    private static void LoadTableStyles(Worksheet sheet)
    {
        if (tableStyles != null)
            return;
        lock (lockobj)
        {
            // The second check under the lock makes concurrent first callers parse the resource
            // only once.
            if (tableStyles != null)
                return;
            Dictionary<TableBuiltInStyles, TableStyleDefinition> styles = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
            try
            {
                Assembly asm = sheet.GetType().Assembly;
                using (Stream stream = asm.GetManifestResourceStream(""))
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, the document loads no external entities or DTDs.
                    document.XmlResolver = null;
                    document.Load(stream);

                    foreach (XmlNode node in document.DocumentElement.SelectNodes(""))
                    {
                        XmlElement styleElement = node as XmlElement;
                        string styleName = styleElement.GetAttribute("");
                        // Enum.Parse throws for a name that is not a TableBuiltInStyles member,
                        // which ends loading.
                        TableBuiltInStyles builtInStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), styleName);

                        var parts = new Dictionary<string, Dictionary<string, string>>();
                        foreach (XmlNode partNode in styleElement.SelectNodes(""))
                        {
                            XmlElement partElement = partNode as XmlElement;
                            string partName = partElement.GetAttribute("");
                            var settings = new Dictionary<string, string>();
                            foreach (XmlNode settingNode in partElement.SelectNodes(""))
                            {
                                XmlElement settingElement = settingNode as XmlElement;
                                settings[settingElement.GetAttribute("")] = settingElement.SelectSingleNode("").Value;
                            }
                            parts[partName] = settings;
                        }

                        TableStyleDefinition definition = new TableStyleDefinition();
                        definition.BuiltInStyle = builtInStyle;
                        definition.StyleSettings = parts;
                        styles[builtInStyle] = definition;
                    }
                }
            }
            catch (Exception)
            {
            }
            // The cache is published even after an exception, keeping only the styles parsed
            // before it, and it is never reloaded.
            tableStyles = styles;
        }
    }

    public CellStyle ApplyCellFormat(XlsRange range, CellStyle style)
    {
        if (tables == null)
            return style;
        // Example: tables on rows 5-10 and 20-25 give [5,10,20,25]. Row 7 is not found and its
        // insertion point 1 is odd, so it lies in table 0. Row 15 gives the even point 2 and is
        // outside. Row 20 is found at 2 and maps to table 1.
        int index = Array.BinarySearch<int>(rowPoints, range.Row);
        if (index < 0)
        {
            index = ~index;
            if (index % 2 == 0)
                return style;
        }
        index /= 2;
        IListObject table = tables[index];
        if (table.BuiltInTableStyle == TableBuiltInStyles.None)
            return style;
        // A row match alone is not enough; the column must also fall within the table's columns.
        if (table.Location.Column > range.Column || table.Location.LastColumn < range.Column)
            return style;

        TableStyleDefinition definition = tableStyles[table.BuiltInTableStyle];
        CellStyle result = new CellStyleWrapper(style);
        Dictionary<string, string> settings = new Dictionary<string, string>();
        int rowOffset = range.Row - table.Location.Row;
        List<string> parts = new List<string>();
        // Offset 0 is the table's first row. Later rows alternate between two parts by odd or even
        // offset, and the last row adds one more part that is merged after the banding part.
        if (rowOffset == 0)
        {
            parts.Add("");
        }
        else
        {
            if (rowOffset % 2 == 1)
                parts.Add("");
            else
                parts.Add("");
            if (range.Row == table.Location.LastRow)
                parts.Add("");
        }

        foreach (string part in parts)
        {
            foreach (string keyFormat in KeyFormats)
            {
                // Later parts and formats overwrite earlier settings with the same key, so their
                // order decides precedence.
                string key = string.Format(keyFormat, part);
                if (definition.StyleSettings.ContainsKey(key))
                    MergeInto(settings, definition.StyleSettings[key]);
            }
        }

        IFont defaultFont = range.Workbook.ExtendedFormats[range.Workbook.DefaultXFIndex].Font;
        // The table's font colour only replaces a font that is the workbook default or has the
        // default colour, so explicit colours stay.
        if ((result.Font == defaultFont || result.Font.Color == defaultFont.Color) && settings.ContainsKey(""))
        {
            result.Font.Color = ColorTranslator.FromHtml(settings[""]);
        }
        if (settings.ContainsKey("") && settings[""] == "")
        {
            result.Font.IsBold = true;
        }
        // Fill is applied only to cells without a fill pattern, and always as a solid fill.
        if (result.FillPattern == ExcelPatternType.None && settings.ContainsKey(""))
        {
            result.FillPattern = ExcelPatternType.Solid;
            result.Color = ColorTranslator.FromHtml(settings[""]);
        }

        foreach (KeyValuePair<BordersLineType, string> border in BorderNames)
        {
            // Borders already drawn on the cell take priority over the table style.
            if (result.Borders[border.Key].LineStyle != LineStyleType.None)
                continue;
            string presenceKey = string.Format("", border.Value);
            if (!settings.ContainsKey(presenceKey))
                continue;
            string styleKey = string.Format("", border.Value);
            string colorKey = string.Format("", border.Value);
            // One style value gives a thin line and any other gives a medium line. The style and
            // colour keys are read directly, so they must exist once the presence key does.
            if (settings[styleKey] == "")
                result.Borders[border.Key].LineStyle = LineStyleType.Thin;
            else
                result.Borders[border.Key].LineStyle = LineStyleType.Medium;
            result.Borders[border.Key].Color = ColorTranslator.FromHtml(settings[colorKey]);
        }
        return result;
    }

    private void MergeInto<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
    {
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            target[pair.Key] = pair.Value;
        }
    }

    private static int CompareByRow(IListObject t1, IListObject t2)
    {
        return t1.Location.Row - t2.Location.Row;
    }
}
