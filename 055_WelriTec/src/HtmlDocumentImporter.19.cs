/*
 * Reads per-column style dictionaries kept in cellAttributeRows and turns a cell's inline style
 * text into table-cell formatting. FormatRowValue takes the first capture group of
 * attributePattern from a column's background-color entry. BuildRowText joins every entry of the
 * column dictionary into one style string. ApplyCellAttribute splits style text into name/value
 * pairs and passes each pair to the given BorderFormat. It then maps known names onto the cell's
 * paddings, colours, size, row height and alignment, and onto the ElementState returned by
 * GetOrCreateState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : IDisposable
{
	#region Color key
	
	/// <summary>
	/// Returns null when cellAttributeRows is missing, the index is past its end, the column has no
	/// background-color key, or the pattern fails to match.
	/// </summary>
	private string FormatRowValue(int index)
	{
		Dictionary<string, string> dict;
		Match mat;
		string str;
		
		//计算传入index是否有效
		if(this.cellAttributeRows==null||index>=this.cellAttributeRows.Count)
			return null;
		
		dict=this.cellAttributeRows[index];
		
		if(!dict.ContainsKey("background-color")||(
			!((mat=attributePattern.Match((str=dict["background-color"])))).Success))
		{
			return null;
		}
		
		// Formatting with "{0}" returns the captured text unchanged.
		return string.Format("{0}",mat.Groups[1].Value);
	}
	
	/// <summary>
	/// The column dictionary is chosen by cell.HTMLColIndex.
	/// </summary>
	private string BuildRowText(TableCell cell,int colIndex,ColumnWidthTracker tracker)
	{
		Dictionary<string, string> dict;
		
		// result starts as null, and += on a null string treats it as empty, so a column with no
		// entries returns null. For example, {"width": "20px"} yields "width: 20px; ".
		string result=null;
		
		if(this.cellAttributeRows==null||cell.HTMLColIndex>=this.cellAttributeRows.Count)
			return result;
		
		dict=this.cellAttributeRows[cell.HTMLColIndex];
		
		foreach (var item in dict.Keys) {
			
			string value=dict[item];
			
			// For this one key, the key text itself is used as the format string, with the value
			// as its argument.
			if(item==ColumnCollection.b("", 4))
				result+=string.Format(ColumnCollection.b("", 4),value);
			else
				result+=string.Format("{0}: {1}; ",item,value);
			
		}
		
		
		return result;
	}
	#endregion
	
	private void ApplyCellAttribute(
		XmlAttribute attribute,
		string attrValue,
		TableCell cell,
		BorderFormat borderFormat
	) {
		string sValue = attrValue;
		// A border attribute's value is appended after the style text, and the text is first made
		// to end with the ColumnCollection.b("", 5) string.
		if (attribute != null && attribute.Name.ToLower().Equals("border")) {
			string prefix = sValue.EndsWith(ColumnCollection.b("", 5))
				? sValue
				: string.Concat(sValue, ColumnCollection.b("", 5));
			sValue = string.Concat(prefix, attribute.Value);
		}
		// Empty or whitespace-only text returns here, before any element state is created or
		// HasPendingBreak is set.
		if (string.IsNullOrEmpty(sValue))
			return;
		sValue = sValue.Trim();
		if (sValue.Length == 0)
			return;
		
		ElementState state = GetOrCreateState();
		HasPendingBreak = true;
		state.Borders = new BorderFormat(null);
		CellFormat cellFormat = cell.CellFormat;
		// Splitting on both ';' and ':' gives a flat sequence of name, value, name, value. For
		// example, "color: red;" gives ["color", " red"], and RemoveEmptyEntries drops the empty
		// piece after the final ';'.
		string[] array2 = sValue.Split(new char[] {
			';',
			':'
		}, StringSplitOptions.RemoveEmptyEntries);
		char[] splitOne = new char[] {
			' '
		};
		IDictionary<string, int> dictionary = new Dictionary<string, int> {
			{
				"padding",
				0
			},
			{
				"background-color",
				1
			},
			{
				"color",
				3
			},
			{
				"width",
				4
			},
			{
				"height",
				5
			},
			{
				"vertical-align",
				6
			},
			{
				"text-align",
				8
			},
			{
				"font-size",
				9
			},
			{
				"text-decoration",
				11
			},
			{
				"font-weight",
				12
			},
			{
				"font-style",
				13
			},
			{
				"padding-left",
				14
			},
			{
				"padding-right",
				15
			},
			{
				"padding-top",
				16
			},
			{
				"padding-bottom",
				17
			}
		};
		dictionary[ColumnCollection.b("", 5)] = 2;
		dictionary[ColumnCollection.b("", 5)] = 7;
		dictionary[ColumnCollection.b("", 5)] = 10;
		
		int i = 0;
		int num4 = array2.Length;
		// The loop walks the tokens two at a time, so a trailing name that has no value is
		// ignored.
		while (i < num4 - 1) {
			string text = array2[i].ToLower().Trim();
			string text2 = array2[i + 1].ToLower().Trim();
			// Strips the ColumnCollection.b("", 5) string from the value and trims the spaces it
			// leaves at the end.
			if (text2.ToLower().EndsWith(ColumnCollection.b("", 5))) {
				text2 = text2.ToLower().Replace(ColumnCollection.b("", 5), string.Empty).TrimEnd(splitOne);
			}
			// Every pair, known or unknown, is also offered to borderFormat. Names missing from
			// the dictionary get no other handling.
			borderFormat.ParseFormat(text, text2);
			string lower = text.ToLower();
			int num;
			if (lower != null && dictionary.TryGetValue(lower, out num)) {
				string[] array;
				switch (num) {
					// Padding shorthand follows the count of space-separated parts. One part sets
					// all sides, two set top/bottom then left/right, three set top, left/right,
					// bottom, and four set top, right, bottom, left. "2px 4px" gives top and
					// bottom 2, left and right 4, after ConvertLength. Any other count leaves the
					// paddings as they were, but SamePaddingsAsTable is still cleared.
					case 0: {
						array = text2.Split(splitOne);
						int num2 = array.Length;
						cellFormat.SamePaddingsAsTable = false;
						switch (num2) {
							case 1: {
								cellFormat.Paddings.All = Convert.ToSingle(ConvertLength(array[0]));
								break;
							}
							case 2: {
								cellFormat.Paddings.Top = (cellFormat.Paddings.Bottom = Convert.ToSingle(ConvertLength(array[0])));
								cellFormat.Paddings.Left = (cellFormat.Paddings.Right = Convert.ToSingle(ConvertLength(array[1])));
								break;
							}
							case 3: {
								cellFormat.Paddings.Top = Convert.ToSingle(ConvertLength(array[0]));
								cellFormat.Paddings.Left = (cellFormat.Paddings.Right = Convert.ToSingle(ConvertLength(array[1])));
								cellFormat.Paddings.Bottom = Convert.ToSingle(ConvertLength(array[2]));
								break;
							}
							case 4: {
								cell.CellFormat.Paddings.Top = Convert.ToSingle(ConvertLength(array[0]));
								cell.CellFormat.Paddings.Right = Convert.ToSingle(ConvertLength(array[1]));
								cell.CellFormat.Paddings.Bottom = Convert.ToSingle(ConvertLength(array[2]));
								cell.CellFormat.Paddings.Left = Convert.ToSingle(ConvertLength(array[3]));
								break;
							}
						}
						break;
					}
					case 1: {
						Color color = ColorParser.Parse(text2);
						// Only a non-empty colour with nonzero alpha replaces BackColor, so a
						// colour with zero alpha keeps the existing background.
						if (!color.IsEmpty && color.A != 0)
							cellFormat.BackColor = color;
						break;
					}
					case 2: {
						ApplyCellShading(cellFormat, text2);
						break;
					}
					case 3: {
						state.ForeColor = ColorParser.Parse(text2);
						break;
					}
					case 4: {
						// The keyword value turns on auto-resizing. Any other value fixes the
						// width in points and turns off auto-resizing on both the cell and its
						// owning table.
						if (text2.ToLower() == ColumnCollection.b("", 5)) {
							cell.CellFormat.IsAutoResized = true;
						} else {
							cell.Width = Convert.ToSingle(ConvertLength(text2));
							cell.WidthType = FtsWidth.Point;
							cell.CellFormat.IsAutoResized = false;
							((Table)cell.Owner.Owner).TableFormat.IsAutoResized = false;
						}
						break;
					}
					case 5: {
						TableRow tableRow = (TableRow)cell.Owner;
						// The parsed height is a minimum, so the row can still grow to fit its
						// content.
						tableRow.HeightType = TableRowHeightType.AtLeast;
						tableRow.Height = Convert.ToSingle(ConvertLength(text2));
						break;
					}
					case 6:
					case 7: {
						cell.CellFormat.VerticalAlignment = ParseVerticalAlignment(text2);
						break;
					}
					case 8: {
						state.Alignment = ParseHorizontalAlignment(text2);
						break;
					}
					case 9: {
						// The keyword value resets the size to 10. Otherwise RoundFontSize is
						// given the value and the current size.
						if (text2 == ColumnCollection.b("", 5))
							state.FontSize = 10f;
						else
							state.FontSize = RoundFontSize(text2, state.FontSize);
						break;
					}
					case 10: {
						state.FontName = text2;
						break;
					}
					case 11: {
						if (text2 == ColumnCollection.b("", 5) || text2 == ColumnCollection.b("", 5))
							state.StrikeThrough = true;
						else if (text2 == ColumnCollection.b("", 5))
							state.Hidden = true;
						break;
					}
					case 12: {
						state.Bold = true;
						break;
					}
					case 13: {
						if (text2.ToLower() == ColumnCollection.b("", 5))
							state.KeepTogether = true;
						break;
					}
					case 14: {
						// The single-side padding names change just that one side and detach the
						// cell from the table's paddings.
						if (cellFormat.SamePaddingsAsTable)
							cellFormat.SamePaddingsAsTable = false;
						cellFormat.Paddings.Left = Convert.ToSingle(ConvertLength(text2));
						break;
					}
					case 15: {
						if (cellFormat.SamePaddingsAsTable)
							cellFormat.SamePaddingsAsTable = false;
						cellFormat.Paddings.Right = Convert.ToSingle(ConvertLength(text2));
						break;
					}
					case 16: {
						if (cellFormat.SamePaddingsAsTable)
							cellFormat.SamePaddingsAsTable = false;
						cellFormat.Paddings.Top = Convert.ToSingle(ConvertLength(text2));
						break;
					}
					case 17: {
						if (cellFormat.SamePaddingsAsTable)
							cellFormat.SamePaddingsAsTable = false;
						cellFormat.Paddings.Bottom = Convert.ToSingle(ConvertLength(text2));
						break;
					}
				}
			}
			i += 2;
		}
	}
}
