/*
 * Applies built-in table styles to worksheet cells. ForWorksheet copies a worksheet's list
 * objects, sorts them by first row and builds a flat array of their first and last rows. On first
 * use it also loads every style definition once, from an embedded XML resource, into a static
 * dictionary. ApplyCellStyle finds the table holding a cell by binary search over that array and
 * picks the header, stripe and total-row element groups. It merges their properties and writes
 * font, fill and border values onto a CellStyleWriter built from the base style.
 * TableStyleDefinition holds one style's element groups, and StyleNameHolder adds a style name to
 * font settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class TableStyleManager
{
	/// <summary>
	/// Shared by all managers; null until SetStyles has run once.
	/// </summary>
	private static Dictionary<TableBuiltInStyles, TableStyleDefinition> _builInStyles = null;
	private static readonly string[] _addTags = new string[]
	{
		"tableBodyFirstRow",
		"tableBodyMidRow",
		"tableBodyLastRow"
	};
	private static Dictionary<BordersLineType, string> _borders = new Dictionary<BordersLineType, string>()
	{
		{BordersLineType.EdgeLeft, "tableBody{0}.borderDiagonalDown"},
		{BordersLineType.EdgeTop, "tableBody{0}.borderTop"},
		{BordersLineType.EdgeRight, "tableBody{0}.borderDiagonalUp"},
		{BordersLineType.EdgeBottom, "tableBody{0}.borderBottom"},
	};
	private static object _lock = new object();
	private Worksheet _ws;
	private List<IListObject> _tables;
	/// <summary>
	/// Entry 2i is table i's first row and 2i+1 its last row; tables at rows 2-5 and 10-12 give
	/// {2,5,10,12}.
	/// </summary>
	private int[] _fromTo;
	private static Comparison<IListObject> _comparison;

	private TableStyleManager()
	{
	}

	/// <summary>
	/// With no list objects, _fromTo stays null, so ApplyCellStyle returns the base style
	/// unchanged.
	/// </summary>
	public static TableStyleManager ForWorksheet(Worksheet wb)
	{
		TableStyleManager tableHandler = new TableStyleManager();
		tableHandler._ws = wb;
		if(wb == null || (wb as XlsWorksheet).ListObjects == null || (wb as XlsWorksheet).ListObjects.Count == 0)
		{
			return tableHandler;
		}
		tableHandler._tables = new List<IListObject>((wb as XlsWorksheet).ListObjects);
		List<IListObject> tables = tableHandler._tables;
		if (_comparison == null)
		{
			_comparison = new Comparison<IListObject>(TableStyleManager.Compare);
		}
		// Array.BinarySearch in ApplyCellStyle needs _fromTo ascending, which follows from this
		// sort by first row.
		tables.Sort(_comparison);
		tableHandler._fromTo = new int[tableHandler._tables.Count * 2];
		for (int i = 0; i < tableHandler._tables.Count; i++)
		{
			tableHandler._fromTo[i * 2] = tableHandler._tables[i].Location.Row;
			tableHandler._fromTo[i * 2 + 1] = tableHandler._tables[i].Location.LastRow;
		}
		SetStyles(wb);
		return tableHandler;
	}

	/// <summary>
	/// The outer check skips the lock once loaded; the inner check lets only one thread build. The
	/// dictionary is filled locally and published only at the end.
	/// </summary>
	private static void SetStyles(Worksheet ws)
	{
		if(_builInStyles != null)
		{
			return;
		}
		lock (_lock)
		{
			if(_builInStyles == null)
			{
				var builInStyles = new Dictionary<TableBuiltInStyles, TableStyleDefinition>();
				try
				{
					var assembly = ws.GetType().Assembly;
					using (Stream stream = assembly.GetManifestResourceStream("defaultStyle.xml"))
					{
						XmlDocument xmldoc = new XmlDocument();
						xmldoc.Load(stream);
						// Each type element names a TableBuiltInStyles member and holds elements
						// groups of property name/value pairs. An unknown name makes Enum.Parse
						// throw, which ends loading with the styles read so far.
						foreach (XmlNode node in xmldoc.DocumentElement.SelectNodes("type"))
						{
							var e = node as XmlElement;
							string name = e.GetAttribute("name");
							TableBuiltInStyles enumName = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), name);
							var bodyRows = new Dictionary<string, Dictionary<string, string>>();
							foreach (XmlNode item in e.SelectNodes("elements"))
							{
								var ee = item as XmlElement;
								var key = ee.GetAttribute("name");
								var values = new Dictionary<string, string>();
								foreach (XmlNode pro in ee.SelectNodes("property"))
								{
									var eee = pro as XmlElement;
									values[eee.GetAttribute("name")] = eee.SelectSingleNode("value").Value;
								}
								bodyRows[key] = values;
							}

							builInStyles[enumName] = new TableStyleDefinition(){
								BuiltInStyle = enumName,
								Elements = bodyRows
							};
						}
					}
				}
				catch (Exception)
				{ }
				// Assigned even after an exception, so loading is attempted only once.
				TableStyleManager._builInStyles = builInStyles;
			}
		}
	}

	public CellStyle ApplyCellStyle(XlsRange cell, CellStyle baseStyle)
	{
		if(_fromTo == null)
		{
			return baseStyle;
		}
		// With {2,5,10,12}, row 5 is found at index 1, giving table 0. Row 3 gives ~i = 1, odd, so
		// it falls inside table 0. Row 7 gives ~i = 2, even, so it lies between tables.
		int i = System.Array.BinarySearch(_fromTo, cell.Row);
		if(i < 0)
		{
			i = ~i;
			if(i % 2 == 0)
			{
				return baseStyle;
			}
		}
		i = i / 2;
		var table = _tables[i];
		if(table.BuiltInTableStyle == TableBuiltInStyles.None)
		{
			return baseStyle;
		}
		// The row matched, but the cell must also lie within the table's columns.
		if(table.Location.Column > cell.Column || table.Location.LastColumn < cell.Column)
		{
			return baseStyle;
		}
		TableStyleDefinition style = _builInStyles[table.BuiltInTableStyle];
		var fontInfo = new CellStyleWriter(baseStyle);
		var mergeValue = new Dictionary<string, string>();
		// Offset 0 is the header. Odd offsets use stripe 1 and even offsets stripe 2. The last row
		// also adds the total row after its stripe, so its values win.
		var row = cell.Row - table.Location.Row;
		var mergeClass = new List<string>();
		if (row == 0)
		{
			mergeClass.Add("tableHeader");
		}
		else
		{
			if(row % 2 == 1)
			{
				mergeClass.Add("tableStripe1");
			}
			else
			{
				mergeClass.Add("tableStripe2");
			}
			if(cell.Row == table.Location.LastRow)
			{
				mergeClass.Add("tableTotalRow");
			}
		}
		// MergeValues overwrites existing keys, so later groups override earlier ones.
		foreach (var item in mergeClass)
		{
			foreach (var format in _addTags)
			{
				var fomat = string.Format(format, item);
				if(style.Elements.ContainsKey(fomat))
				{
					MergeValues(mergeValue, style.Elements[fomat]);
				}
			}
		}
		// The workbook's default font, compared against the cell's font.
		IFont normalFont = cell.Workbook.FontsCollection[cell.Workbook.DefaultXFIndex].ExcelFont;
		#region Set Font
		if (fontInfo.Font == normalFont || (fontInfo.Font.Color == normalFont.Color && mergeValue.ContainsKey("fontColor")))
		{
			fontInfo.Font.Color = ColorTranslator.FromHtml(mergeValue["fontColor"]);
		}
		if (mergeValue.ContainsKey("fontBold") && mergeValue["fontBold"] == "true")
		{
			fontInfo.Font.IsBold = true;
		}
		#endregion

		// A fill colour is applied as a solid pattern only when the base style has no pattern.
		if(fontInfo.FillStyle == ExcelPatternType.None && mergeValue.ContainsKey("fillColor"))
		{
			fontInfo.FillStyle = ExcelPatternType.Solid;
			fontInfo.BackgroundColor = ColorTranslator.FromHtml(mergeValue["fillColor"]);
		}

		// Borders the base style already draws are kept. An underline value of "thin" gives Thin
		// and any other value gives Medium, coloured from the matching ".color" key.
		foreach (var border in _borders)
		{
			if(fontInfo.LineInfo[border.Key].LineStyle != LineStyleType.None)
			{
				continue;
			}
			var format = string.Format("{0}.underline", border.Value);
			if(!mergeValue.ContainsKey(format))
			{
				continue;
			}
			var formatLine = string.Format("{0}.underline", border.Value);
			var formatStyle = string.Format("{0}.color", border.Value);
			if(mergeValue[formatLine] == "thin")
			{
				fontInfo.LineInfo[border.Key].LineStyle = LineStyleType.Thin;
			}
			else
			{
				fontInfo.LineInfo[border.Key].LineStyle = LineStyleType.Medium;
			}
			fontInfo.LineInfo[border.Key].Color = ColorTranslator.FromHtml(mergeValue[formatStyle]);
		}
		return fontInfo;
	}

	private void MergeValues<T0, T1>(Dictionary<T0, T1> dictionary, Dictionary<T0, T1> newDictionary)
	{
		foreach (var item in newDictionary)
		{
			dictionary[item.Key] = item.Value;
		}
	}

	/// <summary>
	/// Orders tables by ascending first row.
	/// </summary>
	private static int Compare(IListObject x, IListObject y)
	{
		return x.Location.Row - y.Location.Row;
	}
}

/// <summary>
/// Maps element-group name to property name to value for one built-in style.
/// </summary>
class TableStyleDefinition
{
	TableBuiltInStyles _builInStyle;
	public TableBuiltInStyles BuiltInStyle
	{
		get { return _builInStyle; }
		set { _builInStyle = value; }
	}

	Dictionary<string, Dictionary<string, string>> _elements;
	public Dictionary<string, Dictionary<string, string>> Elements
	{
		get { return _elements; }
		set { _elements = value; }
	}
}

class StyleNameHolder : FontSettings
{
	private string _styleName;

	internal string StyleName
	{
		get { return _styleName; }
		set { _styleName = value; }
	}

	internal StyleNameHolder CloneStyle()
	{
		return (StyleNameHolder)(this as System.ICloneable).Clone();
	}
}
