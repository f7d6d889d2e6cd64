/*
 * Reads table cell and table row properties from an XmlReader into CellFormat and RowFormat
 * objects, and derives cell widths from a table's grid. Each method writes either to the live
 * format or, when the matching revision flag is set, to the revised format held by its
 * FormatRevision. ReadRowProperties walks the children of a row-properties element. It dispatches
 * known names through a name-to-index table built on first use and keeps unknown ones as captured
 * nodes. A nested revision element makes it set rowRevisionEnabled, recurse into itself, and clear
 * the flag again. ApplyColumnWidth and ApplySpanWidth divide grid differences by 20 before storing
 * a width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Maps one attribute through a shared six-entry table to a TextDirection. A missing or empty
    /// attribute leaves the format unchanged, while a value that is not in the table falls back to
    /// TopToBottom.
    /// </summary>
    private void ReadTextDirection(XmlReader A_0, CellFormat A_1)
	{
		string valueString = A_0.GetAttribute(BookmarkStart.b("", 6), this.attributeNames[BookmarkStart.b("", 6)]);
		if (!string.IsNullOrEmpty(valueString))
		{
			int num;
			// The table is built once and kept on ElementIndexTable so later calls reuse it; its
			// indices 0 to 5 select the switch cases below.
			if (ElementIndexTable.TextDirectionMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("", 6), 0);
				dictionary.Add(BookmarkStart.b("", 6), 1);
				dictionary.Add(BookmarkStart.b("", 6), 2);
				dictionary.Add(BookmarkStart.b("", 6), 3);
				dictionary.Add(BookmarkStart.b("", 6), 4);
				dictionary.Add(BookmarkStart.b("", 6), 5);
				ElementIndexTable.TextDirectionMap = dictionary;
			}
			if (ElementIndexTable.TextDirectionMap.TryGetValue(valueString, out num))
			{
				switch (num)
				{
				case 0:
					A_1.TextDirection = TextDirection.LeftToRight;
					return;
				case 1:
					A_1.TextDirection = TextDirection.LeftToRightRotated;
					return;
				case 2:
					A_1.TextDirection = TextDirection.RightToLeft;
					return;
				case 3:
					A_1.TextDirection = TextDirection.RightToLeftRotated;
					return;
				case 4:
					A_1.TextDirection = TextDirection.TopToBottomRotated;
					return;
				case 5:
					A_1.TextDirection = TextDirection.TopToBottom;
					return;
				}
			}
			// Reached only when the value is not in the map, so unrecognised directions still set
			// a direction instead of being ignored.
			A_1.TextDirection = TextDirection.TopToBottom;
		}
	}

	/// <summary>
	/// The type attribute chooses auto sizing, a percentage or a fixed width. When there is no type
	/// attribute, the cell is left unchanged.
	/// </summary>
	private void ReadCellWidth(XmlReader A_0, TableCell A_1)
	{
		CellFormat cellFormat;
		// While a cell revision is being read, values go to the revised format instead of the
		// current one.
		if (this.cellRevisionEnabled)
		{
			cellFormat = (A_1.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat);
		}
		else
		{
			cellFormat = A_1.CellFormat;
		}
		CellFormat cellFormat2 = cellFormat;
		string widthType = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (widthType == null)
		{
			return;
		}
		if (widthType == BookmarkStart.b("", 3))
		{
			cellFormat2.IsAutoResized = true;
			return;
		}
		if (widthType == BookmarkStart.b("", 3))
		{
			string attribute = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
			// A value that matches this pattern carries a suffix, which is stripped before the
			// rest is parsed as an invariant-culture float.
			Regex regex = new Regex(BookmarkStart.b("", 3));
			if (regex.IsMatch(attribute))
			{
				float num2 = float.Parse(attribute.Replace(BookmarkStart.b("", 3), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
				cellFormat2.WidthUnit = FtsWidth.Percentage;
				cellFormat2.CellWidth = num2;
				return;
			}
			// Otherwise the integer is divided by 50 to get the percentage, so 2500 becomes 50.
			float num = (float)int.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
			cellFormat2.WidthUnit = FtsWidth.Percentage;
			cellFormat2.CellWidth = num;
			return;
		}
		string valueString = A_0.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		// The parsed value is divided by 20 and stored as points, so 1440 becomes 72.
		int units = this.ParseTwips2(valueString);
		float cellWidth = (float)units / 20f;
		cellFormat2.WidthUnit = FtsWidth.Point;
		cellFormat2.CellWidth = cellWidth;
	}

	/// <summary>
	/// Takes the last grid entry as the full width and scales it by the table's Scaling percent,
	/// then by the cell's. For example, 600 with table scaling 50 gives 300, and cell scaling 20
	/// then gives 60. Nothing happens when the cell has no row or the row has no table.
	/// </summary>
	private void ApplyScaledWidth(TableCell A_0)
	{
		if (A_0.OwnerRow != null)
		{
			if (A_0.OwnerRow.OwnerTable != null)
			{
				List<float> tableGrid = A_0.OwnerRow.OwnerTable.TableGrid;
				float num = tableGrid[tableGrid.Count - 1];
				num = num * (float)A_0.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
				float num2 = num * (float)A_0.Scaling / 100f;
				if (!this.cellRevisionEnabled)
				{
					A_0.CellFormat.CellWidth = num2;
					return;
				}
				(A_0.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat).CellWidth = num2;
				return;
			}
		}
	}

	/// <summary>
	/// Gives the cell the width of grid column A_1, the gap between two consecutive grid entries,
	/// divided by 20. Without a grid it splits the table's Width evenly over the row's cells. If
	/// that Width is zero, the cell gets 0.
	/// </summary>
	private void ApplyColumnWidth(TableCell A_0, int A_1)
	{
		if (A_0.OwnerRow != null)
		{
			if (A_0.OwnerRow.OwnerTable == null)
			{
				return;
			}
			float num = 0f;
			List<float> tableGrid = A_0.OwnerRow.OwnerTable.TableGrid;
			if (tableGrid != null && tableGrid.Count != 0)
			{
				// A_1 + 1 must be a valid index; for the last entry there is no following
				// boundary, so the cell is left unchanged.
				if (A_1 + 1 >= tableGrid.Count)
				{
					return;
				}
				// For example, entries 0, 1440 and 2880 with A_1 = 1 give 1440, stored as 72.
				num = tableGrid[A_1 + 1] - tableGrid[A_1];
			}
			else
			{
				float width = A_0.OwnerRow.OwnerTable.Width;
				if (width != 0f)
				{
					// For example, a width of 3000 over 3 cells gives 1000, stored as 50.
					num = width / (float)A_0.OwnerRow.Cells.Count;
				}
			}
			if (!this.cellRevisionEnabled)
			{
				A_0.CellFormat.CellWidth = num / 20f;
				return;
			}
			CellFormat cellFormat = A_0.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat;
			cellFormat.CellWidth = num / 20f;
		}
	}

	/// <summary>
	/// Covers A_2 grid columns starting at A_1. For example, entries 0, 1000, 3000 and 4000 with
	/// A_1 = 1 and A_2 = 2 give 3000, stored as 150. Without a grid, or when the span runs past the
	/// last entry, the width is left alone.
	/// </summary>
	private void ApplySpanWidth(TableCell A_0, int A_1, int A_2)
	{
		if (A_0.OwnerRow != null)
		{
			if (A_0.OwnerRow.OwnerTable == null)
			{
				return;
			}
			List<float> tableGrid = A_0.OwnerRow.OwnerTable.TableGrid;
			if (tableGrid != null && tableGrid.Count != 0)
			{
				if (A_1 + A_2 >= tableGrid.Count)
				{
					return;
				}
				float num = tableGrid[A_1 + A_2] - tableGrid[A_1];
				if (!this.cellRevisionEnabled)
				{
					A_0.CellFormat.CellWidth = num / 20f;
					return;
				}
				(A_0.CellFormat.FormatRevision.GetRevisedFormat() as CellFormat).CellWidth = num / 20f;
				return;
			}
		}
	}

	/// <summary>
	/// Reads until the reader returns to an element with the starting local name or reaches end of
	/// file. A null row throws ArgumentException, a reader on another element throws XmlException,
	/// and an empty element reads nothing.
	/// </summary>
	private void ReadRowProperties(XmlReader A_0, TableRow A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		if (A_0.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException(BookmarkStart.b("", 19));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		string left = A_0.LocalName;
		bool flag = false;
		A_0.Read();
		this.SkipWhitespace(A_0);
		RowFormat rowFormat = A_1.RowFormat;
		// Inside a nested revision, every value goes to the revised RowFormat that case 11
		// created.
		if (this.rowRevisionEnabled)
		{
			rowFormat = (A_1.RowFormat.FormatRevision.GetRevisedFormat() as RowFormat);
		}
		rowFormat.GridBeforeWidth = rowFormat.GridBeforeWidth;
		rowFormat.GridAfterWidth = rowFormat.GridAfterWidth;
		while (A_0.LocalName != left && !A_0.EOF)
		{
			// flag records that the reader has already moved past the current node, so the loop
			// does not call Read a second time.
			flag = false;
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
				continue;
			}
			string name = A_0.LocalName;
			bool known = false;
			int index;
			if (name != null)
			{
				if (ElementIndexTable.RowPropertyMap == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
					dictionary.Add(BookmarkStart.b("", 19), 0);
					dictionary.Add(BookmarkStart.b("", 19), 1);
					dictionary.Add(BookmarkStart.b("", 19), 2);
					dictionary.Add(BookmarkStart.b("", 19), 3);
					dictionary.Add(BookmarkStart.b("", 19), 4);
					dictionary.Add(BookmarkStart.b("", 19), 5);
					dictionary.Add(BookmarkStart.b("", 19), 6);
					dictionary.Add(BookmarkStart.b("", 19), 7);
					dictionary.Add(BookmarkStart.b("", 19), 8);
					dictionary.Add(BookmarkStart.b("", 19), 9);
					dictionary.Add(BookmarkStart.b("", 19), 10);
					dictionary.Add(BookmarkStart.b("", 19), 11);
					ElementIndexTable.RowPropertyMap = dictionary;
				}
				if (ElementIndexTable.RowPropertyMap.TryGetValue(name, out index))
				{
					known = true;
					switch (index)
					{
					case 0:
						this.ReadRowHeight(A_0, A_1);
						break;
					case 1:
					{
						rowFormat.HasCellSpacing = true;
						float value = this.GetTwipsAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						// float.MaxValue is treated as no value, so the existing spacing is kept.
						if (value != float.MaxValue)
						{
							rowFormat.CellSpacingEx = value;
						}
						break;
					}
					case 2:
						rowFormat.IsHeader = true;
						break;
					case 3:
					{
						rowFormat.IsDeleteRevision = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						// Deletion and insertion marks record the author and the parsed date from
						// two attributes of the same element.
						DateTime date = DateTimeParser.ParseDate(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						rowFormat.DeleteRevision = new EditRevision(EditRevisionType.Deletion, author, date);
						break;
					}
					case 4:
					{
						rowFormat.IsInsertRevision = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						DateTime date = DateTimeParser.ParseDate(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						rowFormat.InsertRevision = new EditRevision(EditRevisionType.Insertion, author, date);
						break;
					}
					case 5:
						rowFormat.IsBreakAcrossPages = false;
						break;
					case 6:
						break;
					case 7:
						// Convert.ToInt32 returns 0 for a null string, so a missing attribute sets
						// the count to 0.
						rowFormat.GridBefore = Convert.ToInt32(this.GetOptionalAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						break;
					case 8:
						rowFormat.GridAfter = Convert.ToInt32(this.GetOptionalAttribute(A_0, BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						break;
					case 9:
					{
						string beforeType = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						// Only two type values are handled; any other type leaves GridBeforeWidth
						// unchanged.
						if (beforeType == BookmarkStart.b("", 19))
						{
							rowFormat.GridBeforeWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
							rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Percentage);
						}
						else if (beforeType == BookmarkStart.b("", 19))
						{
							rowFormat.GridBeforeWidth.SetUnit(FtsWidth.Point);
							rowFormat.GridBeforeWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
						}
						break;
					}
					case 10:
					{
						string afterType = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						// Same handling as GridBeforeWidth; other type values leave GridAfterWidth
						// unchanged.
						if (afterType == BookmarkStart.b("", 19))
						{
							rowFormat.GridAfterWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
							rowFormat.GridAfterWidth.SetUnit(FtsWidth.Percentage);
						}
						else if (afterType == BookmarkStart.b("", 19))
						{
							rowFormat.GridAfterWidth.SetUnit(FtsWidth.Point);
							rowFormat.GridAfterWidth.SetWidth((float)int.Parse(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)])));
						}
						break;
					}
					case 11:
					{
						// Reads the author and date, then steps into the children and recurses so
						// that nested properties land in the revised format. The flag is cleared
						// afterwards so that later siblings go to the live format.
						this.rowRevisionEnabled = true;
						string author = A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]);
						DateTime date = DateTimeParser.ParseDate(A_0.GetAttribute(BookmarkStart.b("", 19), this.attributeNames[BookmarkStart.b("", 19)]));
						A_0.Read();
						this.SkipWhitespace(A_0);
						// An existing revision is reused, so a second revision element keeps the
						// first one's author and date.
						if (!rowFormat.IsChangedFormat)
						{
							rowFormat.IsChangedFormat = true;
							RowFormat revisionFormat = new RowFormat(this.document);
							rowFormat.FormatRevision = new FormatRevisionInfo(revisionFormat, author, date);
							// The revised format gets the same owner as the live format.
							revisionFormat.SetOwner(rowFormat.OwnerBase);
						}
						this.ReadRowProperties(A_0, A_1);
						this.rowRevisionEnabled = false;
						break;
					}
					default:
						known = false;
						break;
					}
				}
			}
			// Unrecognised elements are kept in XmlProps2010, and flag is set so the loop does not
			// Read again after capturing.
			if (!known && A_0.LocalName != string.Empty)
			{
				rowFormat.XmlProps2010.Add(this.CaptureNode(A_0));
				flag = true;
			}
			if (!flag)
			{
				A_0.Read();
			}
		}
	}

	/// <summary>
	/// Returns null when the element has no attributes. Otherwise it reads the attribute by name,
	/// using namespace A_2 when one is given; the loop body always returns on its first pass.
	/// </summary>
	private string GetOptionalAttribute(XmlReader A_0, string A_1, string A_2)
	{
		while (A_0.AttributeCount != 0)
		{
			if (A_2 != null)
			{
				return A_0.GetAttribute(A_1, A_2);
			}
			return A_0.GetAttribute(A_1);
		}
		return null;
	}

	/// <summary>
	/// Sets the height only when the value is not the float.MaxValue marker. HeightType becomes
	/// Exactly only for one rule value, and any other rule leaves it unchanged.
	/// </summary>
	private void ReadRowHeight(XmlReader A_0, TableRow A_1)
	{
		float num = this.GetTwipsAttribute(A_0, BookmarkStart.b("", 17), this.attributeNames[BookmarkStart.b("", 17)]);
		RowFormat rowFormat = A_1.RowFormat;
		if (this.rowRevisionEnabled)
		{
			rowFormat = A_1.RowFormat.FormatRevision.GetRevisedFormat() as RowFormat;
		}
		if (num != float.MaxValue)
		{
			rowFormat.Height = num;
		}
		string heightRule = A_0.GetAttribute(BookmarkStart.b("", 17), this.attributeNames[BookmarkStart.b("", 17)]);
		if (heightRule != null && heightRule == BookmarkStart.b("", 17))
		{
			rowFormat.HeightType = TableRowHeightType.Exactly;
		}
	}
}
