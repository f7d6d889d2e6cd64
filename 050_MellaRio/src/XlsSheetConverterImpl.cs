/*
 * Adjusts the cell formats of a worksheet so that cells inside a list object take on that table's
 * built-in table style. ForWorksheet must run first. It copies the sheet's list objects, sorts
 * them by first row, stores their row bounds in a flat array and fills the shared style cache once
 * from an embedded XML resource. ApplyStyle then finds the table holding a cell by binary search
 * over those bounds and merges the attribute sets of the style parts that match the cell's row.
 * From that merged set it sets font colour, bold, fill and borders, but leaves the fill and each
 * border alone when the format already defines them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using MellaRio;
using MellaRio.Converter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Handles formatting changes to styles based on table styles
/// </summary>
internal class TableStyleApplier
{
    #region Fields

    /// <summary>
    /// Shared by all instances and filled once by InitTableStyles; it maps each built-in style to
    /// its parsed definition and stays null until the first worksheet with list objects is seen.
    /// </summary>
    private static Dictionary<TableBuiltInStyles, TableStyleDefinition> s_cachedTableStyles = null;

    /// <summary>
    /// Composite format templates; each is combined with a row-part name through string.Format to
    /// build a key into a style's Elements.
    /// </summary>
    private static string[] FORMAT_STRINGS_TABLE_STYLE = new string[]
    {
        SheetFinishedEventHandler.b("", 18),
        SheetFinishedEventHandler.b("", 18),
        SheetFinishedEventHandler.b("", 18)
    };

    /// <summary>
    /// Covers the four outer edges; ApplyStyle walks it to fill borders the format leaves without a
    /// line style.
    /// </summary>
    private static Dictionary<BordersLineType, string> s_borderAttributeMap = null;

    private static object m_lockRoot = new object();
    private Worksheet m_sheetInternal;
    private List<IListObject> m_listObjects;
    /// <summary>
    /// BinarySearch needs this array to ascend, which holds while tables sorted by first row do not
    /// share rows.
    /// </summary>
    private int[] m_listObjectScope; // array of int containing list objects row boundary. start1,end1,start2,end2,...

    #endregion

    #region Constructor

    /// <summary>
    /// Init static fields
    /// </summary>
    static TableStyleApplier()
    {
        s_borderAttributeMap = new Dictionary<BordersLineType, string>();
        s_borderAttributeMap.Add(BordersLineType.EdgeLeft, SheetFinishedEventHandler.b("", 18));
        s_borderAttributeMap.Add(BordersLineType.EdgeTop, SheetFinishedEventHandler.b("", 18));
        s_borderAttributeMap.Add(BordersLineType.EdgeRight, SheetFinishedEventHandler.b("", 18));
        s_borderAttributeMap.Add(BordersLineType.EdgeBottom, SheetFinishedEventHandler.b("", 18));
    }

    /// <summary>
    /// Private so that instances come only from ForWorksheet, which sets up the table data.
    /// </summary>
    private TableStyleApplier()
    {
    }

    /// <summary>
    /// Creates the applier for the list objects of a worksheet
    /// </summary>
    public static TableStyleApplier ForWorksheet(Worksheet sheet)
    {
        // A null sheet, or one without list objects, leaves m_listObjects null so that ApplyStyle
        // hands back formats unchanged; a sheet that is not an XlsWorksheet throws on the cast.
        TableStyleApplier provider = new TableStyleApplier();
        provider.m_sheetInternal = sheet;
        if (sheet == null)
            return provider;
        if (((XlsWorksheet)sheet).ListObjects == null)
            return provider;
        if (((XlsWorksheet)sheet).ListObjects.Count == 0)
            return provider;
        provider.m_listObjects = new List<IListObject>(((XlsWorksheet)sheet).ListObjects);
        // Sorting by first row makes the start and end pairs written below ascend; for example,
        // tables on rows 2–10 and 15–20 give [2,10,15,20].
        provider.m_listObjects.Sort(CompareListObject);
        provider.m_listObjectScope = new int[provider.m_listObjects.Count * 2];
        for (int i = 0; i < provider.m_listObjects.Count; i++)
        {
            provider.m_listObjectScope[i * 2] = provider.m_listObjects[i].Location.Row;
            provider.m_listObjectScope[i * 2 + 1] = provider.m_listObjects[i].Location.LastRow;
        }
        // The cache is loaded only here, so ApplyStyle reads it only after a table has been found.
        InitTableStyles(sheet);
        return provider;
    }

    private static void InitTableStyles(Worksheet sheet)
    {
        // Double-checked locking: the outer test avoids taking the lock once loaded, and the inner
        // test stops a second thread from parsing again.
        if (s_cachedTableStyles == null)
            lock (m_lockRoot)
                if (s_cachedTableStyles == null)
                {
                    Dictionary<TableBuiltInStyles, TableStyleDefinition> styles = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
                    // Any failure, such as a missing resource or a style name Enum.Parse does not
                    // know, is swallowed. The styles parsed before it are still cached, possibly
                    // none, and loading is never tried again.
                    try
                    {
                        Assembly ass = sheet.GetType().Assembly;
                        using (Stream stream = ass.GetManifestResourceStream("MellaRio.Converter.Resources.excelStyleTable.xml"))
                        {
                            XmlDocument document = new XmlDocument();
                            // With no resolver, loading the resource cannot fetch external
                            // entities or DTDs.
                            document.XmlResolver = null;
                            document.Load(stream);

                            foreach (XmlNode stylenode in document.DocumentElement.SelectNodes("//TableStyle"))
                            {
                                XmlElement styleElement = stylenode as XmlElement;
                                string name = styleElement.GetAttribute("name");
                                TableBuiltInStyles enumValue = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), name);
                                Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();
                                foreach (XmlNode node in styleElement.SelectNodes("TableStyleElement"))
                                {
                                    XmlElement element = node as XmlElement;
                                    string tableStyleElementType = element.GetAttribute("type");
                                    Dictionary<string, string> attributeValues = new Dictionary<string, string>();
                                    foreach (XmlNode attrNode in element.SelectNodes("attr"))
                                    {
                                        XmlElement attrElement = attrNode as XmlElement;
                                        attributeValues[attrElement.GetAttribute("name")] = attrElement.SelectSingleNode("value").Value;
                                    }
                                    // Keyed by the element's type attribute; a repeated type or
                                    // attribute name keeps the last value.
                                    result[tableStyleElementType] = attributeValues;
                                }
                                TableStyleDefinition style = new TableStyleDefinition();
                                style.BuiltInStyle = enumValue;
                                style.Elements = result;
                                styles[enumValue] = style;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    s_cachedTableStyles = styles;
                }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adjust style according to table style
    /// </summary>
    public CellFormat ApplyStyle(XlsRange range, CellFormat format)
    {
        if (m_listObjects == null)
            return format;

        // find list object range contains range
        int index = Array.BinarySearch(m_listObjectScope, range.Row);
        if (index < 0)
        {
            index = ~index;
            if (index % 2 == 0)
                return format;
        }
        index /= 2;
        if (m_listObjects[index].Location.Column > range.Column) // left border condition.
            return format;
        if (m_listObjects[index].Location.LastColumn < range.Column) //right border condition.
            return format;

        IListObject listObject = m_listObjects[index];

        if (listObject.BuiltInTableStyle == TableBuiltInStyles.None)
            return format;
        TableStyleDefinition style;
        if (!s_cachedTableStyles.TryGetValue(listObject.BuiltInTableStyle, out style))
            return format;

        CellFormat result = new CellFormatWriter(format);

        Dictionary<string, string> tableStyle1 = new Dictionary<string, string>();
        // Offset from the table's first row: 0 is the first row, and after that 1, 3, 5 get
        // "SecondRowStripe" while 2, 4 get "FirstRowStripe".
        int rowNo = range.Row - listObject.Location.Row;
        List<string> enabledParts = new List<string>();

        if (rowNo == 0)
        {
            enabledParts.Add(SheetFinishedEventHandler.b("", 19));
        }
        else
        {
            if (rowNo % 2 == 1) // second row with banding
                enabledParts.Add("SecondRowStripe");
            else
                enabledParts.Add("FirstRowStripe");

            // The last row adds another part after its stripe, so its values override the stripe's
            // in the merge below.
            if (range.Row == listObject.Location.LastRow)
                enabledParts.Add(SheetFinishedEventHandler.b("", 19));
        }

        // Parts and templates are merged in order and later keys overwrite earlier ones; templates
        // that name no element of this style are skipped.
        foreach (string enabledPart in enabledParts)
        foreach (string formatString in FORMAT_STRINGS_TABLE_STYLE)
        {
            string stylename = string.Format(formatString, enabledPart);
            if (!style.Elements.ContainsKey(stylename))
                continue;
            CopyTo(tableStyle1, style.Elements[stylename]);
        }

        // The font reached from the workbook's DefaultXFIndex. It decides whether the cell's font
        // colour is still the default one that the table style may replace.
        IFont defaultFont = range.Workbook.__n35135aaa6cc23891b40cb3f3().__n6b86b273ff34fce19d6b804e(range.Workbook.DefaultXFIndex).__n5feceb66ffc86f38d952786c();
        if (result.__n5feceb66ffc86f38d952786c() == defaultFont
            || (result.__n5feceb66ffc86f38d952786c().Color == defaultFont.Color && tableStyle1.ContainsKey(SheetFinishedEventHandler.b("", 19))))
        {
            result.__n5feceb66ffc86f38d952786c().Color = ColorTranslator.FromHtml(tableStyle1[SheetFinishedEventHandler.b("", 19)]);
        }

        if (tableStyle1.ContainsKey(SheetFinishedEventHandler.b("", 19)) && tableStyle1[SheetFinishedEventHandler.b("", 19)] == SheetFinishedEventHandler.b("", 19))
        {
            result.__n5feceb66ffc86f38d952786c().IsBold = true;
        }

        // The table fill is used only when the format has no pattern of its own; it becomes a
        // solid pattern with the colour parsed as an HTML colour string.
        if (result.__n76a50887d8f1c2e930175542() == ExcelPatternType.None && tableStyle1.ContainsKey(SheetFinishedEventHandler.b("", 19)))
        {
            result.__n5feceb66ffc86f38d952786c(ExcelPatternType.Solid);
            result.__n4e07408562bedb8b60ce05c1(ColorTranslator.FromHtml(tableStyle1["fillcolor"]));
        }

        foreach (KeyValuePair<BordersLineType, string> kvp in s_borderAttributeMap)
        {
            // Edges that already carry a line style keep them; only empty edges take the table's
            // border.
            if (result.__n73475cb40a568e8da8a045ce()[kvp.Key].LineStyle != LineStyleType.None)
                continue;
            string key = string.Format(SheetFinishedEventHandler.b("", 19), kvp.Value);
            if (!tableStyle1.ContainsKey(key))
                continue;
            string style2 = string.Format(SheetFinishedEventHandler.b("", 19), kvp.Value);
            string color = string.Format(SheetFinishedEventHandler.b("", 19), kvp.Value);
            // One particular attribute value maps to Thin and every other value to Medium.
            result.__n73475cb40a568e8da8a045ce()[kvp.Key].LineStyle = tableStyle1[style2] == SheetFinishedEventHandler.b("", 19) ? LineStyleType.Thin : LineStyleType.Medium;
            result.__n73475cb40a568e8da8a045ce()[kvp.Key].Color = ColorTranslator.FromHtml(tableStyle1[color]);
        }
        return result;
    }

    /// <summary>
    /// Overwrites keys already present, so later sources win over earlier ones.
    /// </summary>
    private void CopyTo<T0, T1>(Dictionary<T0, T1> destdict, Dictionary<T0, T1> srcdict)
    {
        foreach (KeyValuePair<T0, T1> kvp in srcdict)
        {
            destdict[kvp.Key] = kvp.Value;
        }
    }

    private static int CompareListObject(IListObject obj1, IListObject obj2)
    {
        // Orders by first row only; tables that start on the same row compare equal.
        return obj1.Location.Row - obj2.Location.Row;
    }
    #endregion
}

/// <summary>
/// Table style definition class contained in ListObject
/// </summary>
internal class TableStyleDefinition
{
    private TableBuiltInStyles _type;
    /// <summary>
    /// Maps each element type name to its attribute name and value pairs.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _styles;

    public TableBuiltInStyles BuiltInStyle
    {
        get { return _type; }
        set { _type = value; }
    }

    public Dictionary<string, Dictionary<string, string>> Elements
    {
        get { return _styles; }
        set { _styles = value; }
    }
}

internal class NamedStyle : StyleBase
{

    private string _name;

    internal string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    internal NamedStyle CloneStyle()
    {
        // Casts whatever the ICloneable implementation returns, so a clone of another type throws
        // InvalidCastException.
        return (NamedStyle)((ICloneable)this).Clone();
    }
}
