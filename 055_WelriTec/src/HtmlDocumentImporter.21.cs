/*
 * Applies inline style declarations to the table on top of tableStack and to a BorderFormat
 * accumulator, and resolves how percentage widths affect the tables that contain it.
 * ApplyStyleAttribute splits the style text into name and value pairs and dispatches each known
 * name through the lazily built tableStyleProperties index. Names it does not know are handed to
 * BorderFormat.ParseFormat. Border values go through ApplyBorderProperty, and percentage widths go
 * through ResolveTableWidth, which walks outward through the enclosing tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter
{
	/// <summary>
	/// Maps lower-cased property names to the switch cases in ApplyStyleAttribute. It is static, so
	/// it is built on first use and then shared by every importer instance.
	/// </summary>
	private static Dictionary<string, int> tableStyleProperties;

	/// <summary>
	/// A_1 is inline style text. The value of A_0 is appended to it only when the attribute name
	/// matches. A_3 receives the unscaled point width when an absolute width is set.
	/// </summary>
	private void ApplyStyleAttribute(XmlAttribute A_0, string A_1, BorderFormat A_2, ColumnWidthTracker A_3)
	{
		string text3 = A_1;
		if (A_0 != null && A_0.Name.ToLower() == ColumnCollection.b("", 0))
		{
			text3 += A_0.Value;
		}
		if (string.IsNullOrEmpty(text3) || (text3 = text3.Trim()).Length == 0)
		{
			return;
		}
		WelriTec.Table table = null;
		if (tableStack.Count > 0)
		{
			table = tableStack.Peek();
		}
		WelriTec.Formatting.RowFormat rowFormat = table.TableFormat;
		// Splitting on both separators makes names and values alternate. For example, "a:b;c:d"
		// gives [a,b,c,d], so pairs are read at even indexes. A trailing ';' makes the count odd,
		// and the loop bound num3 - 1 drops the empty tail.
		string[] array = text3.Split(new char[2] { ';', ':' });
		// -1 means no border width has appeared yet in this declaration. Case 10 reads it, so a
		// width given earlier in the same text carries into a later style shorthand.
		float num = -1f;
		int num3 = array.Length;
		for (int num2 = 0; num2 < num3 - 1; num2 += 2)
		{
			string text = array[num2].ToLower().Trim();
			string text2 = array[num2 + 1].ToLower().Trim();
			// Pairs whose value equals this keyword are skipped entirely, and the formatting
			// already in place is kept.
			if (text2 == ColumnCollection.b("", 0))
			{
				continue;
			}
			int index = 0;
			bool known = false;
			if (text != null)
			{
				if (tableStyleProperties == null)
				{
					Dictionary<string, int> obj = new Dictionary<string, int>(18);
					obj.Add(ColumnCollection.b("", 0), 0);
					obj.Add(ColumnCollection.b("", 0), 1);
					obj.Add(ColumnCollection.b("", 0), 2);
					obj.Add(ColumnCollection.b("", 0), 3);
					obj.Add(ColumnCollection.b("", 0), 4);
					obj.Add(ColumnCollection.b("", 0), 5);
					obj.Add(ColumnCollection.b("", 0), 6);
					obj.Add(ColumnCollection.b("", 0), 7);
					obj.Add(ColumnCollection.b("", 0), 8);
					obj.Add(ColumnCollection.b("", 0), 9);
					obj.Add(ColumnCollection.b("", 0), 10);
					obj.Add(ColumnCollection.b("", 0), 11);
					obj.Add(ColumnCollection.b("", 0), 12);
					obj.Add(ColumnCollection.b("", 0), 13);
					obj.Add(ColumnCollection.b("", 0), 14);
					obj.Add(ColumnCollection.b("", 0), 15);
					obj.Add(ColumnCollection.b("", 0), 16);
					obj.Add(ColumnCollection.b("", 0), 17);
					tableStyleProperties = obj;
				}
				known = tableStyleProperties.TryGetValue(text, out index);
			}
			// Names missing from the index are not dropped. BorderFormat gets the chance to
			// interpret them.
			if (!known)
			{
				A_2.ParseFormat(text, text2);
				continue;
			}
			switch (index)
			{
			case 0:
				ApplyRowShading(rowFormat, text2);
				break;
			case 1:
			case 2:
				rowFormat.BackColor = ColorParser.Parse(text2);
				// The background is stored on the row format and is also recorded in the importer
				// state.
				GetOrCreateState().BackColor(rowFormat.BackColor);
				break;
			case 3:
				if (text2.ToLower() == ColumnCollection.b("", 0))
				{
					table.TableFormat.IsAutoResized = true;
					table.PreferredTableWidth.Type = FtsWidth.Auto;
					table.PreferredTableWidth.Points = 0f;
				}
				else if (text2.Contains(ColumnCollection.b("", 0)))
				{
					table.PreferredTableWidth.Type = FtsWidth.Percentage;
					table.PreferredTableWidth.Points = Convert.ToSingle(text2.Replace(ColumnCollection.b("", 0), string.Empty));
					table.TableFormat.IsAutoResized = false;
					ResolveTableWidth(table);
				}
				else
				{
					// An absolute length goes to the tracker as is but is stored as 20 times that
					// value. For example, a converted 36 becomes 720 preferred points.
					float num4 = Convert.ToSingle(ConvertLength(text2));
					A_3.totalWidth = num4;
					table.PreferredTableWidth.Type = FtsWidth.Point;
					table.PreferredTableWidth.Points = num4 * 20f;
					table.TableFormat.IsAutoResized = false;
				}
				break;
			case 4:
				num = Convert.ToSingle(ConvertLength(text2));
				// With no shared width recorded on A_2, the width reaches the row borders only if
				// the top border already has a width. Otherwise, both A_2 and the row borders take
				// it.
				if (A_2.AllWidth == -1f)
				{
					if (rowFormat.Borders.Top.LineWidth != 0f)
					{
						rowFormat.Borders.LineWidth = num;
					}
				}
				else
				{
					A_2.AllWidth = num;
					rowFormat.Borders.LineWidth = num;
				}
				break;
			case 5:
				A_2.AllColor = ColorParser.Parse(text2);
				rowFormat.Borders.Color = A_2.AllColor;
				break;
			case 6:
				ApplyBorderProperty(text, text2, rowFormat.Borders.Bottom);
				break;
			case 7:
				ApplyBorderProperty(text, text2, rowFormat.Borders.Top);
				break;
			case 8:
				ApplyBorderProperty(text, text2, rowFormat.Borders.Left);
				break;
			case 9:
				ApplyBorderProperty(text, text2, rowFormat.Borders.Right);
				break;
			case 10:
			{
				string[] array3 = text2.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// If no width preceded this shorthand, 3 is used. It is applied only when all four
				// sides currently have zero width.
				if (num == -1f)
				{
					num = 3f;
				}
				if (rowFormat.Borders.Top.LineWidth == rowFormat.Borders.Right.LineWidth && rowFormat.Borders.Right.LineWidth == rowFormat.Borders.Left.LineWidth && rowFormat.Borders.Left.LineWidth == rowFormat.Borders.Bottom.LineWidth && rowFormat.Borders.Bottom.LineWidth == 0f)
				{
					rowFormat.Borders.Top.LineWidth = (rowFormat.Borders.Right.LineWidth = (rowFormat.Borders.Bottom.LineWidth = (rowFormat.Borders.Left.LineWidth = num)));
				}
				// Tokens map to sides in the order top, right, bottom, left: one token sets all
				// four, two set vertical and horizontal, and three set top, the sides, then
				// bottom. Five or more tokens leave the styles unchanged.
				switch (array3.Length)
				{
				case 1:
					rowFormat.Borders.Top.BorderType = (rowFormat.Borders.Right.BorderType = (rowFormat.Borders.Bottom.BorderType = (rowFormat.Borders.Left.BorderType = ParseBorderStyle(array3[0]))));
					break;
				case 2:
					rowFormat.Borders.Top.BorderType = (rowFormat.Borders.Bottom.BorderType = ParseBorderStyle(array3[0]));
					rowFormat.Borders.Left.BorderType = (rowFormat.Borders.Right.BorderType = ParseBorderStyle(array3[1]));
					break;
				case 3:
					rowFormat.Borders.Top.BorderType = ParseBorderStyle(array3[0]);
					rowFormat.Borders.Left.BorderType = (rowFormat.Borders.Right.BorderType = ParseBorderStyle(array3[1]));
					rowFormat.Borders.Bottom.BorderType = ParseBorderStyle(array3[2]);
					break;
				case 4:
					rowFormat.Borders.Top.BorderType = ParseBorderStyle(array3[0]);
					rowFormat.Borders.Right.BorderType = ParseBorderStyle(array3[1]);
					rowFormat.Borders.Bottom.BorderType = ParseBorderStyle(array3[2]);
					rowFormat.Borders.Left.BorderType = ParseBorderStyle(array3[3]);
					break;
				}
				// A shared style on A_2 is replaced by the per-side styles just set, so the single
				// value no longer overrides them.
				if (A_2.AllStyle != BorderStyle.None)
				{
					A_2.AllStyle = BorderStyle.None;
					A_2.LeftStyle = rowFormat.Borders.Left.BorderType;
					A_2.RightStyle = rowFormat.Borders.Right.BorderType;
					A_2.TopStyle = rowFormat.Borders.Top.BorderType;
					A_2.BottomStyle = rowFormat.Borders.Bottom.BorderType;
				}
				break;
			}
			case 11:
				ApplyBorderProperty(text, text2, rowFormat.Borders.Left);
				ApplyBorderProperty(text, text2, rowFormat.Borders.Right);
				ApplyBorderProperty(text, text2, rowFormat.Borders.Top);
				ApplyBorderProperty(text, text2, rowFormat.Borders.Bottom);
				// The top border's color, style and width are copied to every side of A_2, and its
				// shared values are reset to their unset markers. A width stays -1 only when there
				// is neither a style nor a top width.
				A_2.BottomColor = (A_2.TopColor = (A_2.RightColor = (A_2.LeftColor = rowFormat.Borders.Top.Color)));
				A_2.BottomStyle = (A_2.TopStyle = (A_2.RightStyle = (A_2.LeftStyle = rowFormat.Borders.Top.BorderType)));
				if (A_2.LeftStyle != BorderStyle.None || rowFormat.Borders.Top.LineWidth != 0f)
				{
					A_2.BottomWidth = (A_2.TopWidth = (A_2.RightWidth = (A_2.LeftWidth = rowFormat.Borders.Top.LineWidth)));
				}
				else
				{
					A_2.BottomWidth = (A_2.TopWidth = (A_2.RightWidth = (A_2.LeftWidth = -1f)));
				}
				A_2.AllColor = Color.Empty;
				A_2.AllStyle = BorderStyle.None;
				A_2.AllWidth = -1f;
				break;
			case 12:
				if (text2 == ColumnCollection.b("", 0))
				{
					rowFormat.CellSpacingEx = -1f;
				}
				break;
			case 13:
				if (text2 == ColumnCollection.b("", 0))
				{
					rowFormat.Hidden = true;
				}
				break;
			case 14:
				GetOrCreateState().ForeColor(ColorParser.Parse(text2));
				break;
			case 15:
				GetOrCreateState().Alignment(ParseHorizontalAlignment(text2));
				break;
			case 16:
			{
				Regex regex = new Regex(ColumnCollection.b("", 0), RegexOptions.IgnoreCase);
				// The regex pattern is removed before the length conversion. A zero result keeps
				// the current indent.
				text2 = regex.Replace(text2, string.Empty).Trim();
				float num5 = Convert.ToSingle(ConvertLength(text2));
				if (num5 != 0f)
				{
					rowFormat.LeftIndent = num5;
				}
				break;
			}
			case 17:
				if (text2.ToLower() == ColumnCollection.b("", 0))
				{
					GetOrCreateState().KeepTogether(true);
				}
				break;
			default:
				A_2.ParseFormat(text, text2);
				break;
			}
		}
	}

	/// <summary>
	/// Starts at A_0 and walks up through each enclosing cell's owning table until it reaches a
	/// table that is not inside a cell. Any ancestor whose width is Auto or None is given a fixed
	/// 100 percent width, so a percentage on the inner table has a concrete base to resolve
	/// against.
	/// </summary>
	private void ResolveTableWidth(WelriTec.Table A_0)
	{
		WelriTec.Table table = A_0;
		while (table != null && table.IsInCell)
		{
			WelriTec.Table ownerTable = (table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable;
			if (ownerTable.PreferredTableWidth.Type == FtsWidth.Auto || ownerTable.PreferredTableWidth.Type == FtsWidth.None)
			{
				ownerTable.PreferredTableWidth.Type = FtsWidth.Percentage;
				ownerTable.PreferredTableWidth.Points = 100f;
				ownerTable.TableFormat.IsAutoResized = false;
			}
			table = ownerTable;
		}
	}

	/// <summary>
	/// Reads space-separated tokens of a border value and updates the color, width or style of the
	/// single border A_2. A later token of the same kind overwrites an earlier one.
	/// </summary>
	private void ApplyBorderProperty(string A_0, string A_1, WelriTec.Formatting.Border A_2)
	{
		string[] array2 = new string[10]
		{
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4),
			ColumnCollection.b("", 4)
		};
		char[] separator = new char[1] { ' ' };
		string[] array = A_1.Split(separator);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].StartsWith(ColumnCollection.b("", 4)))
			{
				A_2.Color = ColorParser.Parse(array[i]);
			}
			else if (array[i].StartsWith(ColumnCollection.b("", 4)))
			{
				// Tokens are joined without spaces until one ends with the closing marker. The
				// inner break leaves i on that token, and the outer increment then steps past it.
				// If no token ends with the marker, every remaining token is consumed.
				string empty = string.Empty;
				for (; i < array.Length; i++)
				{
					empty += array[i];
					if (array[i].EndsWith(ColumnCollection.b("", 4)))
					{
						break;
					}
				}
				A_2.Color = ColorParser.Parse(empty);
			}
			else if (IsDimensionValue(array[i]))
			{
				A_2.LineWidth = ParseSizeValue(array[i]);
			}
			else
			{
				// IsBorderPending is a field that is set when the token matches a style keyword
				// and is cleared right after use. A token that is neither a color prefix, a
				// dimension nor a keyword is parsed as a color.
				for (int j = 0; j < array2.Length; j++)
				{
					if (array[i] == array2[j])
					{
						IsBorderPending = true;
					}
				}
				if (IsBorderPending)
				{
					A_2.BorderType = ParseBorderStyle(array[i]);
					IsBorderPending = false;
				}
				else
				{
					A_2.Color = ColorParser.Parse(array[i]);
				}
			}
		}
	}
}
