/// <summary>
/// Applies a worksheet's built-in table styles to cells whose own formatting leaves a property
/// unset. ForWorksheet copies the sheet's list objects, sorts them by first row and records each
/// table's first and last row in one sorted array. It then makes sure the shared style definitions
/// are loaded once from an XML resource. ApplyCellStyle finds the table holding a cell by binary
/// search over that array, picks region names from the cell's row position, merges the formats
/// named after them and fills in font color, boldness, solid fill and edge borders.
/// </summary>
internal class TableStyler
{
    /// <summary>
    /// Shared by every styler; it stays null until LoadStyles publishes the finished dictionary,
    /// and it is never rebuilt afterwards.
    /// </summary>
    private static System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition> builtInStyles;
    /// <summary>
    /// Three format-name patterns; each region name is substituted into all of them, in this order,
    /// to look up formats.
    /// </summary>
    private static string[] formatPatterns;
    private static System.Collections.Generic.Dictionary<MellaRio.BordersLineType, string> borderKeys;
    /// <summary>
    /// Lock object guarding the one-time build of builtInStyles.
    /// </summary>
    private static object syncRoot;
    private MellaRio.Worksheet worksheet;
    /// <summary>
    /// The worksheet's list objects sorted by first row; null when the sheet has none, which makes
    /// ApplyCellStyle return its input unchanged.
    /// </summary>
    private System.Collections.Generic.List<MellaRio.Core.IListObject> tables;
    /// <summary>
    /// First and last row per table, in table order: entry 2i is the first row and entry 2i+1 the
    /// last row of tables[i]. The binary search needs these values ascending, which holds while
    /// tables do not overlap in rows.
    /// </summary>
    private int[] rowBounds;

    static TableStyler()
    {
        System.Collections.Generic.Dictionary<MellaRio.BordersLineType, string> a;
        int b = 3;
        builtInStyles = null;
        string[] c = new string[3];
        c[0] = MellaRio.Converter.SheetFinishedEventHandler.b("", b);
        c[1] = MellaRio.Converter.SheetFinishedEventHandler.b("", b);
        c[2] = MellaRio.Converter.SheetFinishedEventHandler.b("", b);
        formatPatterns = c;
        borderKeys = null;
        syncRoot = new object();
        // Edge borders that ApplyCellStyle may fill in, each mapped to the name substituted into
        // the border key patterns.
        a = new System.Collections.Generic.Dictionary<MellaRio.BordersLineType, string>();
        a.Add(MellaRio.BordersLineType.EdgeLeft, MellaRio.Converter.SheetFinishedEventHandler.b("", b));
        a.Add(MellaRio.BordersLineType.EdgeTop, MellaRio.Converter.SheetFinishedEventHandler.b("", b));
        a.Add(MellaRio.BordersLineType.EdgeRight, MellaRio.Converter.SheetFinishedEventHandler.b("", b));
        a.Add(MellaRio.BordersLineType.EdgeBottom, MellaRio.Converter.SheetFinishedEventHandler.b("", b));
        borderKeys = a;
    }

    private TableStyler()
    {
    }

    public static TableStyler ForWorksheet(MellaRio.Worksheet A_0)
    {
        // A null worksheet, or one without list objects, yields a styler with no tables, and the
        // style resource is then not loaded.
        TableStyler styler = new TableStyler();
        styler.worksheet = A_0;
        if (A_0 == null)
            return styler;
        // The worksheet must be an XlsWorksheet; any other type fails this cast.
        if (((MellaRio.Core.Spreadsheet.XlsWorksheet)A_0).ListObjects == null || ((System.Collections.Generic.ICollection<MellaRio.Core.IListObject>)((MellaRio.Core.Spreadsheet.XlsWorksheet)A_0).ListObjects).Count == 0)
            return styler;
        styler.tables = new System.Collections.Generic.List<MellaRio.Core.IListObject>((System.Collections.Generic.IEnumerable<MellaRio.Core.IListObject>)((MellaRio.Core.Spreadsheet.XlsWorksheet)A_0).ListObjects);
        // Sorting by first row keeps rowBounds ascending for the binary search in ApplyCellStyle.
        styler.tables.Sort((x, y) => x.Location.Row - y.Location.Row);
        styler.rowBounds = new int[styler.tables.Count * 2];
        for (int i = 0; i < styler.tables.Count; i++)
        {
            styler.rowBounds[i * 2] = styler.tables[i].Location.Row;
            styler.rowBounds[i * 2 + 1] = styler.tables[i].Location.LastRow;
        }
        // Loaded only once tables exist, so ApplyCellStyle can rely on builtInStyles whenever
        // tables is not null.
        LoadStyles(A_0);
        return styler;
    }

    private static void LoadStyles(MellaRio.Worksheet A_0)
    {
        // Double-checked lock: the unlocked test skips locking after the first load, and the
        // second test stops a thread that waited on the lock from loading again.
        if (builtInStyles != null)
            return;
        lock (syncRoot)
        {
            if (builtInStyles != null)
                return;
            System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition> styles = new System.Collections.Generic.Dictionary<MellaRio.TableBuiltInStyles, TableStyleDefinition>();
            try
            {
                // The resource is read from the assembly that defines the worksheet's runtime
                // type.
                System.Reflection.Assembly assembly = ((object)A_0).GetType().Assembly;
                using (System.IO.Stream stream = assembly.GetManifestResourceStream(MellaRio.Converter.SheetFinishedEventHandler.b("", 9)))
                {
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    // With no resolver, the document loader does not fetch external DTDs or
                    // entities.
                    document.XmlResolver = null;
                    document.Load(stream);
                    foreach (System.Xml.XmlNode styleNode in document.DocumentElement.SelectNodes(MellaRio.Converter.SheetFinishedEventHandler.b("", 9)))
                    {
                        System.Xml.XmlElement styleElement = styleNode as System.Xml.XmlElement;
                        string styleName = styleElement.GetAttribute(MellaRio.Converter.SheetFinishedEventHandler.b("", 9));
                        // Enum.Parse throws on a name the enum lacks, and the catch below then
                        // ends the whole load, keeping only the styles read before it.
                        MellaRio.TableBuiltInStyles style = (MellaRio.TableBuiltInStyles)System.Enum.Parse(typeof(MellaRio.TableBuiltInStyles), styleName);
                        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> cellFormats = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
                        foreach (System.Xml.XmlNode formatNode in styleElement.SelectNodes(MellaRio.Converter.SheetFinishedEventHandler.b("", 9)))
                        {
                            System.Xml.XmlElement formatElement = formatNode as System.Xml.XmlElement;
                            string formatName = formatElement.GetAttribute(MellaRio.Converter.SheetFinishedEventHandler.b("", 9));
                            System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
                            foreach (System.Xml.XmlNode valueNode in formatElement.SelectNodes(MellaRio.Converter.SheetFinishedEventHandler.b("", 9)))
                            {
                                System.Xml.XmlElement valueElement = valueNode as System.Xml.XmlElement;
                                // A repeated setting name within one format keeps the last value
                                // read; repeated format and style names behave the same way below.
                                values[valueElement.GetAttribute(MellaRio.Converter.SheetFinishedEventHandler.b("", 9))] = valueElement.SelectSingleNode(MellaRio.Converter.SheetFinishedEventHandler.b("", 9)).Value;
                            }
                            cellFormats[formatName] = values;
                        }
                        TableStyleDefinition definition = new TableStyleDefinition();
                        definition.Style(style);
                        definition.CellFormats(cellFormats);
                        styles[style] = definition;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Any failure leaves a partial or empty dictionary, which is still published and never
            // retried; a style missing from it leaves its cells unstyled.
            builtInStyles = styles;
        }
    }

    /// <summary>
    /// Returns A_1 itself when the cell lies outside every table, when its table uses no built-in
    /// style, or when no definition exists for that style. Otherwise it returns a
    /// ModifiableCellStyle built from A_1, with unset parts filled from the table style.
    /// </summary>
    public CellStyle ApplyCellStyle(MellaRio.Core.Spreadsheet.XlsRange A_0, CellStyle A_1)
    {
        int key = 3;
        if (tables == null)
            return A_1;
        // Example: with tables on rows 2–5 and 9–12, rowBounds is [2,5,9,12]. Row 9 is found at
        // index 2 and maps to table 1. Row 4 is not found; its insertion point 1 is odd, so it
        // lies inside table 0. Row 7 has insertion point 2, which is even, so it sits between
        // tables and the input is returned.
        int index = System.Array.BinarySearch<int>(rowBounds, A_0.Row);
        if (index < 0)
        {
            index = ~index;
            if (index % 2 == 0)
                return A_1;
        }
        // An exact hit on either the first or the last row of a pair halves to the same table
        // index.
        index /= 2;
        MellaRio.Core.IListObject table = tables[index];
        if (table.BuiltInTableStyle == MellaRio.TableBuiltInStyles.None)
            return A_1;
        // Rows only narrow the search; the cell's column must also fall within the table's first
        // and last column.
        if (table.Location.Column > A_0.Column || table.Location.LastColumn < A_0.Column)
            return A_1;
        TableStyleDefinition definition;
        if (!builtInStyles.TryGetValue(table.BuiltInTableStyle, out definition))
            return A_1;
        CellStyle style = new ModifiableCellStyle(A_1);
        System.Collections.Generic.Dictionary<string, string> format = new System.Collections.Generic.Dictionary<string, string>();
        // Zero-based row position inside the table. Position 0 selects one region name, odd and
        // even positions alternate between two others, and the table's last row adds one more
        // region unless it is also the first row.
        int offset = A_0.Row - table.Location.Row;
        System.Collections.Generic.List<string> regions = new System.Collections.Generic.List<string>();
        if (offset == 0)
        {
            regions.Add(MellaRio.Converter.SheetFinishedEventHandler.b("", key));
        }
        else
        {
            if (offset % 2 == 1)
                regions.Add(MellaRio.Converter.SheetFinishedEventHandler.b("", key));
            else
                regions.Add(MellaRio.Converter.SheetFinishedEventHandler.b("", key));
            if (A_0.Row == table.Location.LastRow)
                regions.Add(MellaRio.Converter.SheetFinishedEventHandler.b("", key));
        }

        // Regions and patterns are merged in order, and later entries overwrite earlier ones. On
        // the last row, its region's values therefore replace the alternating region's values for
        // the same setting.
        foreach (string region in regions)
        {
            foreach (string pattern in formatPatterns)
            {
                string formatName = string.Format(pattern, (object)region);
                if (definition.CellFormats().ContainsKey(formatName))
                    CopyEntries<string, string>(format, definition.CellFormats()[formatName]);
            }
        }

        // Font color comes from the table format when the cell still uses the workbook's default
        // font object, or when its color equals the default font color and the format supplies a
        // color value.
        MellaRio.Core.IFont defaultFont = A_0.Workbook.ExtendedFormats().GetFormat(A_0.Workbook.DefaultXFIndex).Font();
        if ((object)style.Font() == (object)defaultFont
            || (style.Font().Color == defaultFont.Color && format.ContainsKey(MellaRio.Converter.SheetFinishedEventHandler.b("", key))))
        {
            style.Font().Color = System.Drawing.ColorTranslator.FromHtml(format[MellaRio.Converter.SheetFinishedEventHandler.b("", key)]);
        }

        // Bold is switched on only when the format's setting holds one specific value; other
        // values leave boldness unchanged.
        if (format.ContainsKey(MellaRio.Converter.SheetFinishedEventHandler.b("", key))
            && format[MellaRio.Converter.SheetFinishedEventHandler.b("", key)] == MellaRio.Converter.SheetFinishedEventHandler.b("", key))
        {
            style.Font().IsBold = true;
        }

        // A fill is added only to cells with no fill pattern, as a solid fill in the format's HTML
        // color.
        if (style.FillPattern() == MellaRio.ExcelPatternType.None && format.ContainsKey(MellaRio.Converter.SheetFinishedEventHandler.b("", key)))
        {
            style.FillPattern(MellaRio.ExcelPatternType.Solid);
            style.FillColor(System.Drawing.ColorTranslator.FromHtml(format[MellaRio.Converter.SheetFinishedEventHandler.b("", key)]));
        }

        foreach (System.Collections.Generic.KeyValuePair<MellaRio.BordersLineType, string> border in borderKeys)
        {
            // Edges that already have a line style keep their own border.
            if (style.Borders()[border.Key].LineStyle != MellaRio.LineStyleType.None)
                continue;
            string styleKey = string.Format(MellaRio.Converter.SheetFinishedEventHandler.b("", key), (object)border.Value);
            if (!format.ContainsKey(styleKey))
                continue;
            string weightKey = string.Format(MellaRio.Converter.SheetFinishedEventHandler.b("", key), (object)border.Value);
            string colorKey = string.Format(MellaRio.Converter.SheetFinishedEventHandler.b("", key), (object)border.Value);
            // One weight value gives a thin line and any other value gives a medium line. Once the
            // style key exists, the format must also hold the weight and color keys, because both
            // are read by indexer.
            if (format[weightKey] == MellaRio.Converter.SheetFinishedEventHandler.b("", key))
                style.Borders()[border.Key].LineStyle = MellaRio.LineStyleType.Thin;
            else
                style.Borders()[border.Key].LineStyle = MellaRio.LineStyleType.Medium;
            style.Borders()[border.Key].Color = System.Drawing.ColorTranslator.FromHtml(format[colorKey]);
        }
        return style;
    }

    /// <summary>
    /// Copies every entry of A_1 into A_0, overwriting the values of keys A_0 already holds.
    /// </summary>
    private void CopyEntries<T0, T1>(System.Collections.Generic.Dictionary<T0, T1> A_0, System.Collections.Generic.Dictionary<T0, T1> A_1)
    {
        foreach (System.Collections.Generic.KeyValuePair<T0, T1> entry in A_1)
        {
            A_0[entry.Key] = entry.Value;
        }
    }
}
