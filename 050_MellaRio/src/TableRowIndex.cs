/*
 * Resolves table-style formatting for worksheet cells. Create copies the sheet's list objects and
 * sorts them by first row. It records each table's first and last row as pairs in rowBounds, then
 * loads the built-in table style definitions from an embedded XML resource; this happens once for
 * all instances, under a double-checked lock on syncRoot. ApplyCellStyle binary-searches rowBounds
 * to find the table holding a cell, gathers that style's entries for the cell's row position, and
 * sets font colour, bold, fill and borders on a CellFormatBuilder made from the given format.
 * Create must run first, because it fills the shared definitions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using MellaRio;
using MellaRio.Core;

internal class TableRowIndex
{
    private static Dictionary<TableBuiltInStyles, TableStyleDefinition> styleDefinitions;
    /// <summary>
    /// Format strings with one placeholder; each is filled with an area key to build a part name
    /// that is looked up in a style definition.
    /// </summary>
    private static string[] partKeyFormats;
    private static Dictionary<BordersLineType, string> borderKeys;

    private static object syncRoot = new object();

    private Worksheet worksheet;
    private List<IListObject> tables;
    /// <summary>
    /// First and last row of the i-th sorted table sit at indices 2i and 2i+1. For example, tables
    /// on rows 3–7 and 10–12 give [3,7,10,12], which stays ascending only while tables do not share
    /// rows.
    /// </summary>
    private int[] rowBounds;

    static TableRowIndex()
    {
        styleDefinitions = null;
        partKeyFormats = new string[] { 
            "掓捁捛捒据捴捤捯捪捴捶捼捹捩捺捹捵捾捽焹焸焻焷焽焺焸焻焿焽灁灀灂灁灃灇灆灈灅灇灆灉灆灄灆灇灉灄灆灇灉灆灆灉灆灄灆灄灆灄灄灌灂灇灃灈灅灆灍灁灍灁灊灁灆灃灇灉灆灍灁灍灁灊灁",
            "掓捁捛捒据捴捤捯捪捴捶捼捹捩捻捵捺捽焹焸焻焷焽焺焹焿灁焺焻捵捱捿捯掂捹掃捩捽焸焻焿焽灀灂灁灃灂灃灅灅灂灆灆灃灇灃灉灄灆灇灊灊灀灇灇灂灆灉灆灊灅灉灌灆灌灌灋灌灍灐灐灏灑灒灋灑灏灍灍灇灈灉灏灏灈灋灍灑灋灎灂灂灁灃灈灆灍灁灍灁灊灁灊灂灋灊灇灀灃灆灋灈灂灉灇灌灇灍灂灏灉灂灉灊灁深灀灀灀灃灈灆灉灃灉灂灁灅灁灉灃灈灀灇灊灉灃灉灂灀灏灇灄灉灃灈灇炾灓灃灓灂灍灅灓灄灓灃灓灄灔灄炾灓灃灂灆炾灓灃灒炾灓灃灇灃灆灍灁灍灂灍灈灋灌灎灆灏灎灋灐灂炾灍灁灍灁灊灁灎灌灋灊灎炾灍灁灍灁灊灁灋灇灌灁炾灏灏灏灇灈灇灂灊灂灆灏灁灋灎灋灈灄灎灇焿灏灏灏灇灈灇灂灊灂灆灏灁灋灎灋灈灄灎灇灀灐灇灉灂灊灂灆深灐灎灌",
            "掓捁捛捒据捴捤捯捪捴捶捼捹捩捻捵捺捽焹焸焻焷焽焺焸捳捸捻捾捿捯掂捩掃掆掊捹掄掆掂掄掅捿捲捩掌掆掄捹掄掅捿捲捩掌掆掄捻捸捳捯掌捹掄掂捿捼捲捯捲掑掊掇捯揶掌捲捿掄掂掄捹掌挿捩掃掅掌掂掃掋接排掄捸捻枯挿捼捿捯掂掂捿挿捳掍掄掅掅掂掃捹捾捩掄捹捲捯掂捹掃掆掊掋掌掆掄捻捸捳捲捲挿掄捸捻掂捹掎捯捶捹掄掅捿捲捯捲掏掆掓掂捻掋接掂捽掑掎掍捿捶捹挿掄捹捲捹掄平捻捸捳捯掌捹掄掂捿捼捲捯捲掑掊掇捯條扫揫掓掇捲掭掎掍捿捶捹掋掄公挿捩掃掅掌掂坷捹适捿挿捸掄掂掄捹掌挿捩掃掅掌掂掃掋掂掌掆掄捻捸捳捯掌捹掄掂捿捼捲捯捲掑掊掇捯揶摰挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿掃掅掌掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿掃掅掌掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿掃掅掌掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿掃掅掌掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿掃掅掌掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅掂掇挿捳掍掄掅掅挿捩掃掅掌掂嫯捾捽掑掅掆掍掎掆掇挿揶摰挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿掃掅掌掂掇挿加掅掌掂掇挿掃掅掌掂挻捴掂捩掏揶摰焿焸焸焲焲焿焸燄掂捽挿捭掓捯捿掓條扫揫掓掇捲掭掎掍捿捶捹掏揶摰挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿掃掅掌掂捷挿加掅掌掂捷挿"
        };

        borderKeys = new Dictionary<BordersLineType, string>() 
        {
            {BordersLineType.EdgeLeft, "姰娪"},
            {BordersLineType.EdgeTop, "奺奵奦奵奤奮奧奼奧奤奦奤奧奧奺奻姇奸娒"},
            {BordersLineType.EdgeRight, "奺奵奦奵奤奮奧姇奻奦奤奦奦奧奺奻奤姰娪"},
            {BordersLineType.EdgeBottom, "姰娪姰"}
        };
    }

    private TableRowIndex() { }

    public static TableRowIndex Create(Worksheet sheet)
    {
		TableRowIndex instance = new TableRowIndex();
		instance.worksheet = sheet;
		// With no sheet or no tables, tables stays null and ApplyCellStyle returns the base format
		// unchanged.
		if (sheet == null || sheet.ListObjects == null || sheet.ListObjects.Count == 0)
			return instance;

		instance.tables = new List<IListObject>(sheet.ListObjects);
		// Sorting by first row keeps rowBounds ascending, which the binary search in
		// ApplyCellStyle depends on.
		instance.tables.Sort(CompareByRow);

		instance.rowBounds = new int[instance.tables.Count * 2];
		for (int i = 0; i < instance.tables.Count; i++)
		{
			instance.rowBounds[i * 2] = instance.tables[i].Location.Row;
			instance.rowBounds[i * 2 + 1] = instance.tables[i].Location.LastRow;
		}

		LoadStyleDefinitions(sheet);
		return instance;
    }

    private static void LoadStyleDefinitions(Worksheet sheet)
    {
		if (styleDefinitions != null)
			return;

		lock (syncRoot)
		{
			// Checked again inside the lock so that a thread that waited does not load the
			// definitions a second time.
			if (styleDefinitions != null)
				return;

			Dictionary<TableBuiltInStyles, TableStyleDefinition> styles = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
			// Any failure, such as a missing resource or a style name Enum.Parse rejects, is
			// swallowed. Styles read before the failure are still stored.
			try
			{
				Assembly assembly = sheet.GetType().Assembly;
				using (Stream xmlStream = assembly.GetManifestResourceStream("MellaRio.Resources.FamilyScheme.xml"))
				{
					XmlDocument doc = new XmlDocument();
					// A null resolver stops the document from fetching external DTDs or entities
					// while loading.
					doc.XmlResolver = null;
					doc.Load(xmlStream);

					foreach (XmlElement styleNode in doc.DocumentElement.SelectNodes("tableStyle"))
					{
						string styleName = styleNode.GetAttribute("name");
						TableBuiltInStyles style = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), styleName);
						Dictionary<string, Dictionary<string, string>> metaData = new Dictionary<string, Dictionary<string, string>>();

						foreach (XmlElement partNode in styleNode.SelectNodes("part"))
						{
							string partName = partNode.GetAttribute("name");
							Dictionary<string, string> partData = new Dictionary<string, string>();

							foreach (XmlNode p in partNode)
							{
								XmlElement e = p as XmlElement;
								// Each child element's name attribute keys its text; a repeated
								// name keeps the last value.
								partData[e.GetAttribute("name")] = e.SelectSingleNode("text()").Value;
							}
							metaData[partName] = partData;
						}

						TableStyleDefinition definition = new TableStyleDefinition();
						definition.dr(style);
						definition.dr(metaData);
						styles[style] = definition;
					}
				}
			}
			catch (Exception)
			{
			}
			styleDefinitions = styles;
		}
	}

    public CellFormat ApplyCellStyle(MellaRio.Core.Spreadsheet.XlsRange range, CellFormat baseFormat)
    {
		if (tables == null)
			return baseFormat;

		// An exact hit at index 2i or 2i+1 lands on table i. On a miss, ~index is the insertion
		// point: odd means inside a table, even means between tables. With [3,7,10,12], row 5
		// gives insertion point 1, so table 0; row 8 gives 2, so the base format is returned; row
		// 10 is found at 2, so table 1.
		int index = Array.BinarySearch(rowBounds, range.Row);
		if (index < 0)
		{
			index = ~index;
			if (index % 2 == 0)
				return baseFormat;
		}
		index /= 2;

		IListObject lObject = tables[index];
		if (lObject.BuiltInTableStyle == TableBuiltInStyles.None)
			return baseFormat;
		// Rows can match while the column lies outside the table's columns.
		if (lObject.Location.Column > range.Column
			|| lObject.Location.LastColumn < range.Column)
			return baseFormat;

		TableStyleDefinition definition = styleDefinitions[lObject.BuiltInTableStyle];
		CellFormat style = new CellFormatBuilder(baseFormat);

		Dictionary<string, string> styleConfig = new Dictionary<string, string>();

		// Offset within the table. Offset 0 takes one area; later rows take one of two areas by
		// odd or even offset, and the table's last row adds one more area.
		int srow = range.Row - lObject.Location.Row;
		List<string> areas = new List<string>();

		if (srow == 0)
		{
			areas.Add("");
		}
		else
		{
			if (srow % 2 == 1)
				areas.Add("");
			else
				areas.Add("");

			if (range.Row == lObject.Location.LastRow)
				areas.Add("");
		}

		// MergeEntries overwrites keys, so later areas and later formats take precedence over
		// earlier ones.
		foreach (string key in areas)
		{
			foreach (string format in partKeyFormats)
			{
				string currentFormat = string.Format(format, key);
				if (definition.ds().ContainsKey(currentFormat))
					MergeEntries(styleConfig, definition.ds()[currentFormat]);
			}
		}

		IFont defaultFont = range.Workbook.ExtendedFormats[range.Workbook.DefaultXFIndex].Font;

		// Font colour is set when the format still uses the workbook default font, or when its
		// colour matches the default's and the style supplies a colour entry.
		if (style.Font == defaultFont
			|| (style.Font.Color == defaultFont.Color && styleConfig.ContainsKey("")))
			style.Font.Color = ColorTranslator.FromHtml(styleConfig[""]);

		if (styleConfig.ContainsKey("") && styleConfig[""] == "")
			style.Font.IsBold = true;

		// Fill is added only when the format has no pattern of its own.
		if (style.FillPattern == ExcelPatternType.None && styleConfig.ContainsKey(""))
		{
			style.FillPattern = ExcelPatternType.Solid;
			style.Color = ColorTranslator.FromHtml(styleConfig[""]);
		}

		foreach (KeyValuePair<BordersLineType, string> border in borderKeys)
		{
			// Sides that already have a line style keep it; only unset sides take the table's
			// border.
			if (style.Borders[border.Key].LineStyle != LineStyleType.None)
				continue;

			string styleKey = string.Format("", border.Value);
			if (!styleConfig.ContainsKey(styleKey))
				continue;

			string lineKey = string.Format("", border.Value);
			string colorKey = string.Format("", border.Value);
			if (styleConfig[lineKey] == "")
				style.Borders[border.Key].LineStyle = LineStyleType.Thin;
			else
				style.Borders[border.Key].LineStyle = LineStyleType.Medium;
			style.Borders[border.Key].Color = ColorTranslator.FromHtml(styleConfig[colorKey]);
		}

		return style;
    }

    /// <summary>
    /// Copies every source entry into target, replacing values for keys that are already present.
    /// </summary>
    private void MergeEntries<T0, T1>(Dictionary<T0, T1> target, Dictionary<T0, T1> source)
    {
        foreach (var kvp in source)
            target[kvp.Key] = kvp.Value;
    }

    /// <summary>
    /// Orders tables by ascending first row.
    /// </summary>
    private static int CompareByRow(IListObject left, IListObject right)
    {
        return left.Location.Row - right.Location.Row;
    }
}
