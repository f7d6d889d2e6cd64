/*
 * Turns CSS-like style text into document formatting values and keeps column-width bookkeeping for
 * imported tables. The parsing helpers split or normalise a string and map it to a color, border
 * style and width, a point size, an alignment enum, trimmed text or a Roman-numeral integer.
 * ResetState clears importer flags and list state. BitTables records the widest width seen per
 * HTML column index and combines per-row widths into one width per column, preferring widths from
 * unmerged cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;


// Generate the document structure from the element tree.
internal partial class HtmlImporter : ConverterBase, IDisposable
{
	/// <summary>
	/// Tokens are checked in a fixed order: two prefix tests for color, a length test for width,
	/// then the style keywords, with any other token read as a color. Width is a ref value, so if
	/// the caller passes 0 and no length token appears, the border is cleared.
	/// </summary>
	private void ParseCellStyle(string name, string value, ref Color color, ref BorderStyle style, ref float width)
	{
		string[] borderStyles = new string[]
		{
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0),
			ColumnCollection.b("", 0)
		};
		string[] tokens = value.Split(new char[] { ' ' });
		for (int i = 0; i < tokens.Length; i++)
		{
			if (tokens[i].StartsWith(ColumnCollection.b("", 0)))
			{
				color = ColorParser.ewr(tokens[i]);
			}
			else if (tokens[i].StartsWith(ColumnCollection.b("", 0)))
			{
				string colorValue = string.Empty;
				// This loop advances the outer index, so tokens joined into one color value (one
				// with inner spaces) are not parsed again; if no closing token is found, the outer
				// loop ends too.
				for (; i < tokens.Length; i++)
				{
					colorValue += tokens[i];
					if (tokens[i].EndsWith(ColumnCollection.b("", 0)))
					{
						break;
					}
				}
				color = ColorParser.ewr(colorValue);
			}
			else if (IsLengthValue(tokens[i]))
			{
				width = ParseBorderWidth(tokens[i]);
			}
			else
			{
				// A keyword match is marked through the IsItalicText field, which is set back to
				// false once the style is read so it does not carry into the next token.
				foreach (string borderStyle in borderStyles)
				{
					if (tokens[i] == borderStyle)
					{
						IsItalicText = true;
						break;
					}
				}
				if (IsItalicText)
				{
					style = ParseBorderStyle(tokens[i]);
					IsItalicText = false;
				}
				else
				{
					color = ColorParser.ewr(tokens[i]);
				}
			}
		}
		// A zero width gives no border, with width -1, no style and an empty color.
		if (width == 0f)
		{
			width = -1f;
			style = BorderStyle.None;
			color = Color.Empty;
		}
	}

	/// <summary>
	/// A two-character suffix is removed if present, then the number is read as pixels and
	/// converted to points; text that is not numeric makes Convert.ToSingle throw FormatException.
	/// </summary>
	private float ParsePointSize(string value)
	{
		if (value.EndsWith(ColumnCollection.b("", 9)))
		{
			value = value.Substring(0, value.Length - 2);
		}
		float pixels = Convert.ToSingle(value);
		return PointsConverter.FromPixel(pixels);
	}

	/// <summary>
	/// The value is lowercased before comparison, and any unmatched value falls back to Top.
	/// </summary>
	private VerticalAlignment ParseVerticalAlignment(string value)
	{
		string alignment = value.ToLower();
		if (alignment == null)
		{
			return VerticalAlignment.Top;
		}
		if (alignment == ColumnCollection.b("", 4))
		{
			return VerticalAlignment.Top;
		}
		if (alignment == ColumnCollection.b("", 4))
		{
			return VerticalAlignment.Middle;
		}
		if (alignment == ColumnCollection.b("", 4))
		{
			return VerticalAlignment.Middle;
		}
		if (alignment == ColumnCollection.b("", 4))
		{
			return VerticalAlignment.Bottom;
		}
		return VerticalAlignment.Top;
	}

	/// <summary>
	/// The value is lowercased before comparison, and any unmatched value falls back to Left.
	/// </summary>
	private HorizontalAlignment ParseHorizontalAlignment(string value)
	{
		string alignment = value.ToLower();
		if (alignment == null)
		{
			return HorizontalAlignment.Left;
		}
		if (alignment == ColumnCollection.b("", 8))
		{
			return HorizontalAlignment.Center;
		}
		if (alignment == ColumnCollection.b("", 8))
		{
			return HorizontalAlignment.Right;
		}
		if (alignment == ColumnCollection.b("", 8))
		{
			return HorizontalAlignment.Justify;
		}
		return HorizontalAlignment.Left;
	}

	/// <summary>
	/// Only the space character is trimmed, not tabs or newlines. For "  ab ", start is 2 and end
	/// is 3, giving "ab"; an all-space string gives start equal to the length and an empty result.
	/// </summary>
	private string TrimWhitespace(string value)
	{
		char[] chars = value.ToCharArray();
		int start = 0;
		while (start < chars.Length && chars[start] == ' ')
		{
			start++;
		}
		int end = chars.Length - 1;
		while (end >= start && chars[end] == ' ')
		{
			end--;
		}
		return value.Substring(start, end - start + 1);
	}

	private int ParseRomanNumeral(string value)
	{
		value = value.ToUpper();
		char[] chars = value.ToCharArray();
		int current = 0;
		int previous = 0;
		int total = 0;
		for (int i = chars.Length - 1; i >= 0; i--)
		{
			if (chars[i] == 'M')
			{
				current = 1000;
			}
			else if (chars[i] == 'D')
			{
				current = 500;
			}
			else if (chars[i] == 'C')
			{
				current = 100;
			}
			else if (chars[i] == 'L')
			{
				current = 50;
			}
			else if (chars[i] == 'X')
			{
				current = 10;
			}
			else if (chars[i] == 'V')
			{
				current = 5;
			}
			else if (chars[i] == 'I')
			{
				current = 1;
			}
			else
			{
				current = 0;
			}
			if (previous <= current)
			{
				total += current;
			}
			else
			{
				total -= current;
			}
			previous = current;
		}
		return total;
	}

	/// <summary>
	/// Sets ListDepth to -1 and drops the list style stack along with the bold and first-row flags.
	/// </summary>
	private void ResetState()
	{
		IsBoldText = false;
		IsFirstRow = false;
		ListDepth = -1;
		ListStyleStack = null;
	}

	internal class ImportState
	{
        /// <summary>
        /// Each stack entry maps int keys to ArrayLists.
        /// </summary>
        private Stack<Dictionary<int, ArrayList>> spans = new Stack<Dictionary<int, ArrayList>>();
        internal Stack<Dictionary<int, ArrayList>> Spans
        {
            get { return spans; }
            set { spans = value; }
        }
	}
	//Store the table's information.
	internal partial class BitTables
	{
		/// <summary>
		/// In this code rowIndex only changes through Reset and IncrementRowIndex.
		/// </summary>
		private int rowIndex ;
		// Represents the array list contains the information of cloumn.
		internal ArrayList ColumnWidths = new ArrayList(); 
		/// <summary>
		/// Values come out first in, first out, in the order EnqueueRow added them.
		/// </summary>
		private Queue<int> PendingMergeCounts = new Queue<int>(); 
		internal float MinWidth;
		internal float MaxWidth;
		ArrayList FixedWidthColumns = new ArrayList (); 
		BitTable GridStore = new BitTable();
		Dictionary<int,ArrayList> NestedColumnWidths = new Dictionary<int, ArrayList>();

		internal BitTables()
		{
		}

        internal Dictionary<int, ArrayList> SpanMap
        {
            get { return NestedColumnWidths; }
            set { NestedColumnWidths = value; }
        }

        internal void Reset()
        {
			this.rowIndex = 0;
        }
		// Adds  the column information.
		internal void RecordCellWidth(TableCell aCell)
		{
            float fColWidth = aCell.Width;
            if (aCell.HTMLColIndex < this.ColumnWidths.Count)
            {
                if ((float)this.ColumnWidths[aCell.HTMLColIndex] < fColWidth)
                {
                    this.ColumnWidths[aCell.HTMLColIndex] = fColWidth;
                }
            }
            else
            {
                //this is a case this colIndex does't exist in table col, so we add the cols
                while (aCell.HTMLColIndex >= this.ColumnWidths.Count)
                {
                    this.ColumnWidths.Add(3.0f);
                }
                this.ColumnWidths[aCell.HTMLColIndex] = fColWidth;
            } 
		}
		// Adds the information of row.
		internal void IncrementRowIndex()
		{
			this.rowIndex ++;
		}
		internal void EnqueueRow(int aColIndex)
		{
			this.PendingMergeCounts.Enqueue(aColIndex);
		}
		// Gets the new column widths list.
		private ArrayList BuildRowWidths(Dictionary<int, ArrayList> aColWidths, Table aTable)
		{
			float fCellWidth ;
			float fMergedWidth ;
			bool bNoPlainCell ;
			ArrayList arrColWidths ;
			int iColCount = 0;
			arrColWidths = new ArrayList();

			// The column count is the longest row in SpanMap, whose keys must run from 0 to
			// Count-1 or the indexer throws KeyNotFoundException.
			for (int iRowIndex = 0; iRowIndex < this.SpanMap.Count; iRowIndex++)
			{
				if (iColCount < this.SpanMap[iRowIndex].Count)
				{
					iColCount = this.SpanMap[iRowIndex].Count;
				}
			}

			for (int i = 0; i < iColCount; i++)
			{
				fCellWidth = 0;
				fMergedWidth = 0;
				bNoPlainCell = true;
				for (int iRowIndex = 0; iRowIndex < aColWidths.Count; iRowIndex++)
				{
					ArrayList arrRowWidths = aColWidths[iRowIndex];
					if (i >= arrRowWidths.Count)
					{
						continue;
					}
					// Only widths larger than the current plain maximum are used. A larger width
					// from a horizontally merged cell goes into fMergedWidth, and rows or cells
					// beyond the table count as plain.
					if (!(fCellWidth < (float)arrRowWidths[i]))
					{
						continue;
					}
					if (iRowIndex > aTable.Rows.Count - 1
						|| i > aTable.Rows[iRowIndex].Cells.Count - 1
						|| aTable.Rows[iRowIndex].Cells[i].CellFormat.HorizontalMerge == CellMerge.None)
					{
						fCellWidth = (float)arrRowWidths[i];
						bNoPlainCell = false;
					}
					else
					{
						fMergedWidth = (float)arrRowWidths[i];
					}
				}
				// A merged width is used only when no plain cell supplied one. A plain 50 and a
				// merged 80 give 50, while a merged 80 alone gives 80.
				if (fCellWidth == 0 && bNoPlainCell && fMergedWidth != 0)
				{
					fCellWidth = fMergedWidth;
				}
				arrColWidths.Add(fCellWidth);
			}
			return arrColWidths;
		}
	}
}
