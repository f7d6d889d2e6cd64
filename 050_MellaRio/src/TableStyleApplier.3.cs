/*
 * Gives cells inside a worksheet's tables the look of each table's built-in style. Create sorts
 * the sheet's tables by first row and stores their first and last rows as a flat array of pairs.
 * It then loads a style catalogue from an embedded XML resource into a static cache that every
 * applier shares. ApplyCellFormat binary-searches that array for a cell's row and checks the
 * column. It then merges the style properties for the row's element types into the format, keeping
 * fill patterns and borders the cell already has.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.IO;
using MellaRio;
using MellaRio.Converter;

internal class TableStyleApplier
{
	/// <summary>
	/// Shared catalogue of parsed styles; null until the first Create on a sheet with tables loads
	/// it, and never replaced after that.
	/// </summary>
	private static Dictionary<TableBuiltInStyles, TableStyleDefinition> tableStyles;

	/// <summary>
	/// Suffixes tried for each element type, in order: header gives header, headerCell, then
	/// headerRow, and properties from later matches overwrite earlier ones.
	/// </summary>
	private static string[] keyPatterns;

	/// <summary>
	/// Maps each border side to the prefix used to build its width and color property names.
	/// </summary>
	private static Dictionary<BordersLineType, string> borderKeys;

	/// <summary>
	/// Guards the one-time load of tableStyles.
	/// </summary>
	private static object syncRoot;

	private Worksheet worksheet;

	/// <summary>
	/// The sheet's tables sorted by first row; stays null when the sheet has none, and then
	/// ApplyCellFormat returns every format unchanged.
	/// </summary>
	private List<MellaRio.Core.IListObject> listObjects;

	/// <summary>
	/// Flat pairs in sorted table order: index 2k holds table k's first row and 2k+1 its last. The
	/// binary search on it needs table row spans that do not overlap.
	/// </summary>
	private int[] rowBounds;

	/// <summary>
	/// Cached delegate for CompareByRow, built on first use.
	/// </summary>
	private static Comparison<MellaRio.Core.IListObject> rowComparison;

	static TableStyleApplier()
	{
		keyPatterns = new string[] { "{0}", "{0}Cell", "{0}Row" };
		syncRoot = new object();
		Dictionary<BordersLineType, string> dictionary = new Dictionary<BordersLineType, string>();
		dictionary.Add(BordersLineType.EdgeLeft, "ContentBorders\\ContentBorderLeft");
		dictionary.Add(BordersLineType.EdgeTop, "ContentBorders\\ContentBorderRight");
		dictionary.Add(BordersLineType.EdgeRight, "ContentBorders\\ContentBorderTop");
		dictionary.Add(BordersLineType.EdgeBottom, "ContentBorders\\ContentBorderBottom");
		borderKeys = dictionary;
	}

	/// <summary>
	/// Private, so instances come only from Create.
	/// </summary>
	private TableStyleApplier()
	{
	}

	/// <summary>
	/// The sheet must be an XlsWorksheet or the cast throws; the shared style catalogue is loaded
	/// only when the sheet has at least one table.
	/// </summary>
	public static TableStyleApplier Create(Worksheet sheet)
	{
		TableStyleApplier applier = new TableStyleApplier();
		applier.worksheet = sheet;
		if (sheet != null && ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).ListObjects != null && ((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).ListObjects.Count != 0)
		{
			applier.listObjects = new List<MellaRio.Core.IListObject>(((MellaRio.Core.Spreadsheet.XlsWorksheet)sheet).ListObjects);
			List<MellaRio.Core.IListObject> obj = applier.listObjects;
			if (rowComparison == null)
			{
				rowComparison = new Comparison<MellaRio.Core.IListObject>(CompareByRow);
			}
			obj.Sort(rowComparison);
			// Two slots per table, e.g. tables on rows 2 to 5 and 10 to 12 give [2, 5, 10, 12].
			applier.rowBounds = new int[applier.listObjects.Count * 2];
			for (int i = 0; i < applier.listObjects.Count; i++)
			{
				applier.rowBounds[i * 2] = applier.listObjects[i].Location.Row;
				applier.rowBounds[i * 2 + 1] = applier.listObjects[i].Location.LastRow;
			}
			LoadTableStyles(sheet);
		}
		return applier;
	}

	/// <summary>
	/// Parses the catalogue once per process with double-checked locking: the unlocked check skips
	/// the lock once loaded, and the locked check keeps a second waiting thread from parsing again.
	/// </summary>
	private static void LoadTableStyles(Worksheet sheet)
	{
		if (tableStyles != null)
		{
			return;
		}
		bool lockTaken = false;
		try
		{
			Monitor.Enter(syncRoot, ref lockTaken);
			if (tableStyles != null)
			{
				return;
			}
			Dictionary<TableBuiltInStyles, TableStyleDefinition> dictionary = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
			try
			{
				// The resource is looked up in the assembly that defines the sheet's runtime type;
				// if it is not found, the catalogue stays empty.
				Assembly assembly = ((object)sheet).GetType().Assembly;
				Stream manifestResourceStream = assembly.GetManifestResourceStream("tables-styles.xml");
				try
				{
					if (manifestResourceStream != null)
					{
						XmlDocument xmlDocument = new XmlDocument();
						// With no resolver, DTDs and external entities referenced by the XML are
						// not fetched.
						xmlDocument.XmlResolver = null;
						xmlDocument.Load(manifestResourceStream);
						foreach (object item in xmlDocument.DocumentElement.SelectNodes("table-style"))
						{
							XmlElement xmlElement = (XmlElement)item;
							string attribute = xmlElement.GetAttribute("style-name");
							// Enum.Parse throws on a name that is not a TableBuiltInStyles member,
							// and the outer catch then ends parsing at that entry.
							TableBuiltInStyles builtInStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), attribute);
							Dictionary<string, Dictionary<string, string>> dictionary2 = new Dictionary<string, Dictionary<string, string>>();
							IEnumerator enumerator2 = xmlElement.SelectNodes("element").GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									XmlElement xmlElement2 = (XmlElement)enumerator2.Current;
									string attribute2 = xmlElement2.GetAttribute("type");
									Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
									IEnumerator enumerator = xmlElement2.SelectNodes("property").GetEnumerator();
									try
									{
										while (enumerator.MoveNext())
										{
											XmlElement xmlElement3 = (XmlElement)enumerator.Current;
											// A repeated property name keeps its last value.
											dictionary3[xmlElement3.GetAttribute("name")] = xmlElement3.SelectSingleNode("value").Value;
										}
									}
									finally
									{
										IDisposable disposable = enumerator as IDisposable;
										if (disposable != null)
										{
											disposable.Dispose();
										}
									}
									dictionary2[attribute2] = dictionary3;
								}
							}
							finally
							{
								IDisposable disposable2 = enumerator2 as IDisposable;
								if (disposable2 != null)
								{
									disposable2.Dispose();
								}
							}
							Dictionary<TableBuiltInStyles, TableStyleDefinition> dictionary4 = dictionary;
							TableBuiltInStyles key = builtInStyle;
							TableStyleDefinition definition = new TableStyleDefinition();
							definition.SetStyle(builtInStyle);
							definition.SetElements(dictionary2);
							// A style listed twice keeps its last definition.
							dictionary4[key] = definition;
						}
					}
				}
				finally
				{
					if (manifestResourceStream != null)
					{
						((IDisposable)manifestResourceStream).Dispose();
					}
				}
			}
			catch (Exception)
			{
			}
			// Published even after an exception, so entries parsed before the failure stay and the
			// load is not retried.
			tableStyles = dictionary;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
	}

	/// <summary>
	/// Returns a wrapped, styled format when the cell lies inside a table with a built-in style,
	/// and otherwise returns the given format untouched.
	/// </summary>
	public CellFormat ApplyCellFormat(MellaRio.Core.Spreadsheet.XlsRange range, CellFormat format)
	{
		if (this.listObjects != null)
		{
			// BinarySearch returns a found index or the complement of the insertion point. A hit
			// on 2k or 2k+1 means table k's first or last row. A miss with an odd insertion point
			// lies between a table's first and last rows, and an even one lies outside all tables.
			// With [2, 5, 10, 12], row 4 gives insertion point 1, table 0, and row 7 gives 2,
			// outside.
			int j = Array.BinarySearch(this.rowBounds, range.Row);
			if (j < 0)
			{
				j = ~j;
				if ((j & 1) == 0)
				{
					return format;
				}
			}
			// Halving turns the pair index into the table index.
			j >>= 1;
			MellaRio.Core.IListObject listObject = this.listObjects[j];
			if (listObject.BuiltInTableStyle != TableBuiltInStyles.None)
			{
				// Only the table found by row is checked, so the cell must also fall within that
				// table's columns.
				if (listObject.Location.Column <= range.Column && listObject.Location.LastColumn >= range.Column)
				{
					TableStyleDefinition definition = tableStyles[listObject.BuiltInTableStyle];
					CellFormat cellFormat = new CellFormatWrapper(format);
					Dictionary<string, string> properties = new Dictionary<string, string>();
					// Offset 0 is the header row. Odd offsets pick firstRowStripe and even ones
					// firstColumnStripe. The last row also adds totals after the stripe, so totals
					// properties win.
					int num = range.Row - listObject.Location.Row;
					List<string> elementTypes = new List<string>();
					if (num == 0)
					{
						elementTypes.Add("header");
					}
					else
					{
						if (num % 2 == 1)
						{
							elementTypes.Add("firstRowStripe");
						}
						else
						{
							elementTypes.Add("firstColumnStripe");
						}
						if (range.Row == listObject.Location.LastRow)
						{
							elementTypes.Add("totals");
						}
					}
					foreach (string text2 in elementTypes)
					{
						string[] array2 = keyPatterns;
						foreach (string text3 in array2)
						{
							string key2 = string.Format(text3, text2);
							if (definition.GetElements().ContainsKey(key2))
							{
								this.MergeInto(properties, definition.GetElements()[key2]);
							}
						}
					}
					MellaRio.Core.IFont defaultFont = range.Workbook.InnerFonts.GetFontByIndex(range.Workbook.DefaultXFIndex).InnerFont;
					// The style color is set when the cell font is the workbook's default font
					// object, or when its color still equals the default color and the style
					// defines a color.
					if (object.ReferenceEquals(cellFormat.GetFont(), defaultFont) || (cellFormat.GetFont().Color == defaultFont.Color && properties.ContainsKey("color")))
					{
						cellFormat.GetFont().Color = ColorTranslator.FromHtml(properties["color"]);
					}
					if (properties.ContainsKey("font-weight") && properties["font-weight"] == "bold")
					{
						cellFormat.GetFont().IsBold = true;
					}
					// A solid fill is added only when the cell has no fill pattern yet.
					if (cellFormat.GetFillPattern() == ExcelPatternType.None && properties.ContainsKey("fill"))
					{
						cellFormat.SetFillPattern(ExcelPatternType.Solid);
						cellFormat.SetFillColor(ColorTranslator.FromHtml(properties["background-color"]));
					}
					foreach (KeyValuePair<BordersLineType, string> keyValuePair in borderKeys)
					{
						string text4;
						// Only sides with no line style get the table border, so borders already
						// on the cell are kept.
						if (cellFormat.GetBorders()[keyValuePair.Key].LineStyle == LineStyleType.None)
						{
							text4 = string.Format("{0}-width", keyValuePair.Value);
							if (properties.ContainsKey(text4))
							{
								string key3 = string.Format("border-{0}-color", keyValuePair.Value);
								string key4 = string.Format("{0}-color", keyValuePair.Value);
								if (properties[key3] == "string")
								{
									cellFormat.GetBorders()[keyValuePair.Key].LineStyle = LineStyleType.Thin;
								}
								else
								{
									cellFormat.GetBorders()[keyValuePair.Key].LineStyle = LineStyleType.Medium;
								}
								cellFormat.GetBorders()[keyValuePair.Key].Color = ColorTranslator.FromHtml(properties[key4]);
							}
						}
					}
					return cellFormat;
				}
			}
		}
		return format;
	}

	/// <summary>
	/// Copies every source entry into target, overwriting equal keys, so the later of two merges
	/// wins.
	/// </summary>
	private void MergeInto<T0, T1>(Dictionary<T0, T1> target, Dictionary<T0, T1> source)
	{
		Dictionary<T0, T1>.Enumerator enumerator = source.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<T0, T1> current = enumerator.Current;
				target[current.Key] = current.Value;
			}
		}
		finally
		{
			enumerator.Dispose();
		}
	}

	/// <summary>
	/// Orders tables by ascending first row by subtracting the row numbers.
	/// </summary>
	private static int CompareByRow(MellaRio.Core.IListObject first, MellaRio.Core.IListObject second)
	{
		return first.Location.Row - second.Location.Row;
	}
}
