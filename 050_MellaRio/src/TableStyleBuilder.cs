/*
 * Works out how cells covered by a worksheet's tables look under each table's built-in style.
 * Create sorts the tables by first row and keeps their first and last rows in one flat array. It
 * also loads the shared style repository from an embedded XML resource, once per process.
 * ApplyCellStyle then uses that array to find the table holding a cell and picks the style parts
 * that fit the cell's row. It merges their properties and fills in font, fill and border settings
 * that the cell's current style leaves unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class TableStyleBuilder
{
    #region Static Fields

    /// <summary>
    /// Maps each built-in table style to its parsed definition; it is null until the first LazyLoad
    /// and shared by all builders.
    /// </summary>
    static Dictionary<TableBuiltInStyles, TableStyleDefinition> styleRepository;

    /// <summary>
    /// Suffix patterns added to a row-part key. They are tried in this order, so a later match
    /// overwrites the earlier ones' properties.
    /// </summary>
    static string[] extendedRowStrings = new string[] { "{0}2Row", "{0}2RowStripe", "{0}3RowStripe" };
    static Dictionary<BordersLineType, string> borderStrings = new Dictionary<BordersLineType, string>
    {
        { BordersLineType.EdgeLeft, "left" },
        { BordersLineType.EdgeTop, "top" },
        { BordersLineType.EdgeRight, "right" },
        { BordersLineType.EdgeBottom, "bottom" }
    };

    static object syncRootObject = new object();
    #endregion

    #region Fields

    Worksheet worksheet;
    List<IListObject> tables;
    /// <summary>
    /// Pairs of first row and last row for each table in sorted order, e.g. tables on rows 2-5 and
    /// 10-12 give [2,5,10,12].
    /// </summary>
    int[] sortedTableRowRanges; // From top to bottom

    #endregion

    #region Constructors

    private TableStyleBuilder() { }

    #endregion

    #region Public Static Methods

    /// <summary>
    /// When there is no worksheet or it has no tables, the builder keeps tables null, and
    /// ApplyCellStyle then returns styles unchanged.
    /// </summary>
    public static TableStyleBuilder Create(Worksheet worksheet)
    {
        TableStyleBuilder builder = new TableStyleBuilder();
        builder.worksheet = worksheet;

        if (worksheet == null || ((XlsWorksheet)worksheet).ListObjects == null || ((XlsWorksheet)worksheet).ListObjects.Count == 0)
            return builder;

        builder.tables = new List<IListObject>(((XlsWorksheet)worksheet).ListObjects);

        // The tables must be ascending by start row, or the binary search in ApplyCellStyle cannot
        // work.
        builder.tables.Sort(SortTables);

        builder.sortedTableRowRanges = new int[builder.tables.Count * 2];

        for (int i = 0; i < builder.tables.Count; i++)
        {
            builder.sortedTableRowRanges[i * 2] = builder.tables[i].Location.Row;
            builder.sortedTableRowRanges[i * 2 + 1] = builder.tables[i].Location.LastRow;
        }

        LazyLoad(worksheet);

        return builder;
    }

    /// <summary>
    /// Uses double-checked locking so the XML is parsed once. The dictionary is filled locally and
    /// published only after the parse ends, so other threads never see a half-built one.
    /// </summary>
    static void LazyLoad(Worksheet worksheet)
    {
        if (styleRepository == null)
        {
            Monitor.Enter(syncRootObject);

            try
            {
                if (styleRepository == null)
                {
                    Dictionary<TableBuiltInStyles, TableStyleDefinition> repository = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();

                    try
                    {
                        Assembly assembly = worksheet.GetType().Assembly;

                        using (Stream stream = assembly.GetManifestResourceStream("MellaRio.Core.Converter.TableDefines.xml"))
                        {
                            XmlDocument document = new XmlDocument();
                            // Stops the XML loader from fetching any external resources the
                            // document refers to.
                            document.XmlResolver = null;
                            document.Load(stream);

                            // Each top-level Item names a style enum value. Its child Items name
                            // row parts such as headerRow2Row, and their child Items give property
                            // key/value pairs.
                            foreach (XmlNode node in document.DocumentElement.SelectNodes("Item"))
                            {
                                XmlElement enumElement = node as XmlElement;
                                string enumName = enumElement.GetAttribute("key");
                                TableBuiltInStyles styleEnum =
                                    (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), enumName);

                                Dictionary<string, Dictionary<string, string>> stringKeyArray
                                    = new Dictionary<string, Dictionary<string, string>>();

                                foreach (XmlNode stringNode in enumElement.SelectNodes("Item"))
                                {
                                    XmlElement stringElement = stringNode as XmlElement;
                                    string stringValue = stringElement.GetAttribute("key");

                                    Dictionary<string, string> tupleArray = new Dictionary<string, string>();

                                    foreach (XmlNode tupleNode in stringElement.SelectNodes("Item"))
                                    {
                                        XmlElement tupleElement = tupleNode as XmlElement;
                                        string tupleKey = tupleElement.GetAttribute("key");
                                        string tupleValue = tupleElement.SelectSingleNode("value").Value;

                                        tupleArray[tupleKey] = tupleValue;
                                    }

                                    stringKeyArray[stringValue] = tupleArray;
                                }

                                repository[styleEnum] = new TableStyleDefinition()
                                {
                                    DefineKey = styleEnum,
                                    Properties = stringKeyArray
                                };
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // If parsing throws, the entries built before the failure are kept and
                    // published, and the rest are missing.
                    styleRepository = repository;
                }
            }
            finally
            {
                Monitor.Exit(syncRootObject);
            }
        }
    }
    #endregion

    #region Instance Methods

    /// <summary>
    /// Returns currentShape itself when the cell is outside every styled table; otherwise it
    /// returns a wrapper with the table style's settings added.
    /// </summary>
    public CellStyle ApplyCellStyle(XlsRange cell, CellStyle currentShape)
    {
        if (tables == null)
            return currentShape;

        // A negative result is the complement of the insertion point. With [2,5,10,12], row 4
        // gives insertion point 1, which is odd, so the row lies inside table 0. Row 7 gives 2,
        // which is even, so the row falls between tables. An exact hit such as row 10 at index 2
        // also maps to table 1 after halving.
        int tableIndex = Array.BinarySearch(sortedTableRowRanges, cell.Row);

        if (tableIndex < 0)
        {
            tableIndex = ~tableIndex;

            if (tableIndex % 2 == 0)
                return currentShape;
        }

        tableIndex /= 2;

        IListObject listObject = tables[tableIndex];

        if (listObject.BuiltInTableStyle == TableBuiltInStyles.None)
            return currentShape;

        // Rows alone do not place the cell in the table, so its column must also fall within the
        // table's column span.
        if (listObject.Location.Column > cell.Column || listObject.Location.LastColumn < cell.Column)
            return currentShape;

        TableStyleDefinition styleGroup = styleRepository[listObject.BuiltInTableStyle];
        CellStyle appendShape = new CellStyleWrapper(currentShape);

        Dictionary<string, string> stringDefineKeys = new Dictionary<string, string>();
        int rowOffset = cell.Row - listObject.Location.Row;

        List<string> cellDefineKeys = new List<string>();

        // *Header bar
        if (rowOffset == 0)
        {
            cellDefineKeys.Add("headerRow");
        }
        else
        {
            // *Inner body
            if (rowOffset % 2 == 1)
                cellDefineKeys.Add("firstRowStripe");
            else
                cellDefineKeys.Add("secondRowStripe");

            // totalRow is added after the stripe, so its properties overwrite the stripe's where
            // keys clash.
            if (cell.Row == listObject.Location.LastRow)
                cellDefineKeys.Add("totalRow");
        }

        foreach (string stringId in cellDefineKeys)
        {
            foreach (string stringFormat in extendedRowStrings)
            {
                string defineKey = string.Format(stringFormat, stringId);

                if (styleGroup.Properties.ContainsKey(defineKey))
                    AttachStyles(stringDefineKeys, styleGroup.Properties[defineKey]);
            }
        }

        // The workbook's default font stands for an unstyled cell when deciding whether the table
        // may recolour the text.
        IFont tableDefaultFont = cell.Workbook.InnerExtFormats[cell.Workbook.DefaultXFIndex].Font;

        // Font color
        if (appendShape.Font == tableDefaultFont
            || (appendShape.Font.Color == tableDefaultFont.Color && stringDefineKeys.ContainsKey("fontColor")))
        {
            appendShape.Font.Color = ColorTranslator.FromHtml(stringDefineKeys["fontColor"]);
        }

        // Bold is only ever switched on here, never off.
        if (stringDefineKeys.ContainsKey("bold") && stringDefineKeys["bold"] == "true")
        {
            appendShape.Font.IsBold = true;
        }

        // Back color
        if (appendShape.FillPattern == ExcelPatternType.None && stringDefineKeys.ContainsKey("fillColor"))
        {
            appendShape.FillPattern = ExcelPatternType.Solid;
            appendShape.Color = ColorTranslator.FromHtml(stringDefineKeys["fillColor"]);
        }

        // Borders

        foreach (KeyValuePair<BordersLineType, string> item in borderStrings)
        {
            // Each edge is set only when the cell has no border there. Any style value other than
            // thin becomes Medium.
            if (appendShape.Borders[item.Key].LineStyle == LineStyleType.None)
            {
                string idString = string.Format("{0}Border", item.Value);

                if (stringDefineKeys.ContainsKey(idString))
                {
                    string styleString = string.Format("{0}BorderStyle", item.Value);
                    string colorString = string.Format("{0}BorderColor", item.Value);

                    if (stringDefineKeys[styleString] == "thin")
                        appendShape.Borders[item.Key].LineStyle = LineStyleType.Thin;
                    else
                        appendShape.Borders[item.Key].LineStyle = LineStyleType.Medium;

                    appendShape.Borders[item.Key].Color = ColorTranslator.FromHtml(stringDefineKeys[colorString]);
                }
            }
        }

        return appendShape;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Copies source entries into target, overwriting keys that already exist, so later parts take
    /// precedence.
    /// </summary>
    void AttachStyles<T0, T1>(Dictionary<T0, T1> target, Dictionary<T0, T1> source)
    {
        foreach (KeyValuePair<T0, T1> item in source)
            target[item.Key] = item.Value;
    }

    /// <summary>
    /// Orders tables by first row using subtraction, which suits row numbers within sheet limits.
    /// </summary>
    static int SortTables(IListObject a, IListObject b)
    {
        return a.Location.Row - b.Location.Row;
    }

    #endregion
}

/// <summary>
/// Properties maps a row-part key such as headerRow2Row to that part's property names and string
/// values.
/// </summary>
internal class TableStyleDefinition
{
    public TableBuiltInStyles DefineKey { get; set; }

    public Dictionary<string, Dictionary<string, string>> Properties { get; set; }
}
