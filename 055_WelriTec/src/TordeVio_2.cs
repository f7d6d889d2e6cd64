/*
 * Helpers for laying out a document table: one tests whether a cell has visible content, others
 * spread leftover width across cells and fill in widths the table lacks, scaling them into the
 * table grid. A nested bitmap grid records which row and column slots merged cells already occupy,
 * so the next free column in a row can be found. A second nested class keeps character and
 * paragraph style values in a dictionary keyed by small integers, and each getter falls back to a
 * default when no value is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprឺ : spr᠒, IDisposable
{
	internal partial class gr
	{
		/// <summary>
		/// Walks paragraphs item by item. Non-empty text, a picture, a field or a nested table ends
		/// the scan with false. Breaks and marks set the flag true and other item types set it
		/// false, so the last such item decides the result, while empty text leaves the flag alone.
		/// A cell with no child objects counts as empty.
		/// </summary>
		private bool IsEmptyCell(TableCell cell)
		{
			bool isEmpty = true;
			foreach (DocumentObject documentObject in cell.ChildObjects)
			{
				if (documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
				{
					foreach (ParagraphBase paragraphBase in ((Paragraph)documentObject).Items)
					{
						if (paragraphBase.DocumentObjectType == DocumentObjectType.TextRange)
						{
							if ((paragraphBase as TextRange).Text != "")
							{
								return false;
							}
						}
						else if (paragraphBase.DocumentObjectType == DocumentObjectType.Picture || paragraphBase.DocumentObjectType == DocumentObjectType.Field)
						{
							return false;
						}
						else if (paragraphBase.DocumentObjectType == DocumentObjectType.Break || paragraphBase.DocumentObjectType == DocumentObjectType.CommentMark || paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark)
						{
							isEmpty = true;
						}
						else
						{
							isEmpty = false;
						}
					}
				}
				else if (documentObject.DocumentObjectType == DocumentObjectType.Table)
				{
					return false;
				}
			}
			return isEmpty;
		}

		/// <summary>
		/// Pools what the fixed columns leave over and adds an equal share to every other cell in
		/// the row. With fixedColumns {0}, fmu[0] = 53 and three cells, freeWidth is 50 and cells 1
		/// and 2 each gain 25.
		/// </summary>
		private void DistributeRemainingWidth(ArrayList fixedColumns, TableRow row, ArrayList columns)
		{
			float freeWidth = 0f;
			// The ArrayList holds boxed ints, so both this foreach and the Contains check below
			// compare them by value.
			foreach (int item in fixedColumns)
			{
				freeWidth += (float)fmu[item] - 3f;
			}
			int otherCount = row.Cells.Count - fixedColumns.Count;
			float share = freeWidth / (float)otherCount;
			int i = 0;
			while (true)
			{
				if (i >= row.Cells.Count)
				{
					break;
				}
				if (!fixedColumns.Contains(i))
				{
					row.Cells[i].Width += share;
				}
				i++;
			}
		}

		/// <summary>
		/// Only cells whose width is still 0 or 3 are touched. Each gets cell.tq times an even
		/// unit, found by splitting totalWidth by the longest row's cell count. For example, 300
		/// over 3 cells gives 100.
		/// </summary>
		private void ApplyCellWidths(Table table, float totalWidth)
		{
			int maxCellCount = 0;
			for (int j = 0; j < table.Rows.Count; j++)
			{
				int count = table.Rows[j].Cells.Count;
				if (maxCellCount < count)
				{
					maxCellCount = count;
				}
			}
			float unit = totalWidth / maxCellCount;
			for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
			{
				for (int l = 0; l < table.Rows[rowIndex].Cells.Count; l++)
				{
					TableCell cell = table.Rows[rowIndex].Cells[l];
					// The grid check keeps the write to TableGrid[l + 1] inside the grid's bounds.
					if ((cell.Width == 0f || cell.Width == 3f) && table.TableGrid.Count > l + 1)
					{
						cell.Width = cell.tq * unit;
						// Each grid entry is the previous entry plus the new cell width scaled by
						// 20, so grid values build up from left to right.
						table.TableGrid[l + 1] = table.TableGrid[l] + cell.Width * 20f;
					}
				}
			}
			table.ain();
		}

		private void PrepareTable(Table table)
		{
		}

		internal void AddColumn()
		{
			fmu.Add(1f);
			ᜃ();
		}

		/// <summary>
		/// Adds at most one column per call, however far short fmu.Count is of count.
		/// </summary>
		internal void EnsureColumnCount(int count)
		{
			if (fmu.Count < count)
			{
				AddColumn();
			}
		}

		internal void MarkOccupied(int row, int column, int rowSpan, int columnSpan)
		{
			ᜆ.MarkOccupied(row, column, rowSpan, columnSpan);
		}

		internal int GetFirstFreeColumn(int row)
		{
			return ᜆ.GetFirstFreeColumn(row);
		}

		/// <summary>
		/// Occupancy map with one list of 16-bit words per row. Column c sits in word c / 16, at
		/// bit 15 - c % 16, so the lowest column is the most significant bit.
		/// </summary>
		internal class gs
		{
			private List<List<ushort>> rows;

			private int bitsPerWord;

			public gs()
			{
				rows = new List<List<ushort>>();
				bitsPerWord = 16;
			}

			/// <summary>
			/// Sets the bits for every column in the span on each row in the span, first growing
			/// rows and words with zeros as needed. Column 3 with span 2 in one word sets bits 12
			/// and 11, giving 0x1800.
			/// </summary>
			internal void MarkOccupied(int row, int column, int rowSpan, int columnSpan)
			{
				int lastColumn = column + columnSpan - 1;
				int firstWord = column / bitsPerWord;
				int firstBit = column % bitsPerWord;
				int lastWord = lastColumn / bitsPerWord;
				int lastBit = lastColumn % bitsPerWord;
				int lastRow = row + rowSpan - 1;
				while (rows.Count <= lastRow)
				{
					rows.Add(new List<ushort>());
				}
				for (int current = row; current <= lastRow; current++)
				{
					List<ushort> list = rows[current];
					while (list.Count <= lastWord)
					{
						list.Add(0);
					}
					int word = list[firstWord];
					if (firstWord != lastWord)
					{
						// When the span crosses words, the first word is filled from firstBit to
						// its end. Column 14 with span 4 ORs in 3 here for columns 14 and 15.
						word |= (1 << bitsPerWord - firstBit) - 1;
						for (int i = firstWord + 1; i < lastWord; i++)
						{
							list[i] = ushort.MaxValue;
						}
						int lastValue = list[lastWord];
						// Fills the last word from its top bit down to lastBit. In the same
						// example lastBit is 1, so the mask's low 16 bits are 0xC000, which covers
						// columns 16 and 17.
						lastValue |= ~((1 << bitsPerWord - lastBit - 1) - 1);
						list[lastWord] = (ushort)lastValue;
					}
					else
					{
						for (int j = firstBit; j <= lastBit; j++)
						{
							word |= 1 << bitsPerWord - j - 1;
						}
					}
					list[firstWord] = (ushort)word;
				}
			}

			/// <summary>
			/// A row never marked returns 0. When every stored word is full, the answer is the
			/// column just past them, list.Count * 16.
			/// </summary>
			internal int GetFirstFreeColumn(int row)
			{
				if (rows.Count > row)
				{
					List<ushort> list = rows[row];
					int index = 0;
					while (index < list.Count)
					{
						ushort word = list[index];
						int bit = GetFirstFreeBit(word);
						if (bit != -1)
						{
							return index * bitsPerWord + bit;
						}
						index++;
					}
					return list.Count * bitsPerWord;
				}
				return 0;
			}

			/// <summary>
			/// Returns the position, counted from the top bit, of the leftmost clear bit, or -1
			/// when all are set.
			/// </summary>
			private int GetFirstFreeBit(ushort word)
			{
				if (word == 0)
				{
					return 0;
				}
				if (word == ushort.MaxValue)
				{
					return -1;
				}
				// Binary search for the bit length of the inverted word. For 0xC000 the inverse is
				// 0x3FFF, whose length is 14, so 16 - 14 = 2 is returned, the first free column.
				int bitLength = 0;
				ushort free = (ushort)~word;
				ushort shifted = (ushort)(free >> 8);
				if (shifted > 0)
				{
					free = shifted;
					bitLength += 8;
				}
				shifted = (ushort)(free >> 4);
				if (shifted > 0)
				{
					free = shifted;
					bitLength += 4;
				}
				shifted = (ushort)(free >> 2);
				if (shifted > 0)
				{
					free = shifted;
					bitLength += 2;
				}
				shifted = (ushort)(free >> 1);
				if (shifted > 0)
				{
					free = shifted;
					bitLength++;
				}
				if ((free & 1) > 0)
				{
					bitLength++;
				}
				return bitsPerWord - bitLength;
			}
		}
	}

	internal partial class gt
	{
		/// <summary>
		/// The properties below use literal keys that match these constants, so changing a constant
		/// does not move where a property stores its value.
		/// </summary>
		internal const short FontSizeKey = 0;

		internal const short FontNameKey = 1;

		internal const short Flag2Key = 2;

		internal const short Flag3Key = 3;

		internal const short Flag4Key = 4;

		internal const short Flag5Key = 5;

		internal const short ForeColorKey = 6;

		internal const short BackColorKey = 7;

		internal const short Value8Key = 8;

		internal const short Key9 = 9;

		internal const short Key10 = 10;

		internal const short Key11 = 11;

		internal const short Key12 = 12;

		internal const short Key13 = 13;

		internal const short Key14 = 14;

		internal const short Key15 = 15;

		internal const short SubSuperScriptKey = 16;

		internal const short Key17 = 17;

		internal const short PageBreakKey = 18;

		internal const short ImageKey = 19;

		internal const short Key20 = 20;

		internal const short Value21Key = 21;

		internal const short Value22Key = 22;

		internal const short Value23Key = 23;

		internal const short Value24Key = 24;

		internal const short Value25Key = 25;

		/// <summary>
		/// Holds values boxed under their key. Each getter unboxes with its own property type, so a
		/// value stored under a key must have exactly that type or the cast throws.
		/// </summary>
		private Dictionary<int, object> values = new Dictionary<int, object>();

		/// <summary>
		/// FlagA, FlagB, FlagC and Style are plain fields and are not kept in the dictionary.
		/// </summary>
		public bool FlagA;

		public bool FlagB;

		public bool FlagC;

		public BuiltinStyle Style = BuiltinStyle.Normal;

		/// <summary>
		/// Each property reads values[key] only when ᜀ(key) returns true and otherwise returns a
		/// fixed default; the setter passes the key and value to ᜀ.
		/// </summary>
		public float Value25
		{
			get
			{
				if (ᜀ(25))
				{
					return (float)values[25];
				}
				return 0f;
			}
			set
			{
				ᜀ(25, value);
			}
		}

		public Image Image
		{
			get
			{
				if (ᜀ(19))
				{
					return (Image)values[19];
				}
				return null;
			}
			set
			{
				ᜀ(19, value);
			}
		}

		public short Value21
		{
			get
			{
				if (ᜀ(21))
				{
					return (short)values[21];
				}
				return 0;
			}
			set
			{
				ᜀ(21, value);
			}
		}

		public short Value22
		{
			get
			{
				if (ᜀ(22))
				{
					return (short)values[22];
				}
				return 0;
			}
			set
			{
				ᜀ(22, value);
			}
		}

		public short Value23
		{
			get
			{
				if (ᜀ(23))
				{
					return (short)values[23];
				}
				return 0;
			}
			set
			{
				ᜀ(23, value);
			}
		}

		public short Value24
		{
			get
			{
				if (ᜀ(24))
				{
					return (short)values[24];
				}
				return 0;
			}
			set
			{
				ᜀ(24, value);
			}
		}

		public sprឺ.HtmlPageBreak PageBreak
		{
			get
			{
				if (ᜀ(18))
				{
					return (sprឺ.HtmlPageBreak)values[18];
				}
				return sprឺ.HtmlPageBreak.Auto;
			}
			set
			{
				ᜀ(18, value);
			}
		}

		public bool Flag2
		{
			get
			{
				if (ᜀ(2))
				{
					return (bool)values[2];
				}
				return false;
			}
			set
			{
				ᜀ(2, value);
			}
		}

		public bool Flag4
		{
			get
			{
				if (ᜀ(4))
				{
					return (bool)values[4];
				}
				return false;
			}
			set
			{
				ᜀ(4, value);
			}
		}

		public bool Flag3
		{
			get
			{
				if (ᜀ(3))
				{
					return (bool)values[3];
				}
				return false;
			}
			set
			{
				ᜀ(3, value);
			}
		}

		public bool Flag5
		{
			get
			{
				if (ᜀ(5))
				{
					return (bool)values[5];
				}
				return false;
			}
			set
			{
				ᜀ(5, value);
			}
		}

		public SubSuperScript SubSuperScript
		{
			get
			{
				if (ᜀ(16))
				{
					return (SubSuperScript)values[16];
				}
				return SubSuperScript.None;
			}
			set
			{
				ᜀ(16, value);
			}
		}

		public Color ForeColor
		{
			get
			{
				if (ᜀ(6))
				{
					return (Color)values[6];
				}
				return Color.Empty;
			}
			set
			{
				ᜀ(6, value);
			}
		}

		public Color BackColor
		{
			get
			{
				if (ᜀ(7))
				{
					return (Color)values[7];
				}
				return Color.Empty;
			}
			set
			{
				ᜀ(7, value);
			}
		}

		public string FontName
		{
			get
			{
				if (ᜀ(1))
				{
					return (string)values[1];
				}
				return string.Empty;
			}
			set
			{
				ᜀ(1, value);
			}
		}

		public float FontSize
		{
			get
			{
				if (ᜀ(0))
				{
					return (float)values[0];
				}
				// With nothing stored, the font size defaults to 12 rather than 0.
				return 12f;
			}
			set
			{
				ᜀ(0, value);
			}
		}

		public float Value8
		{
			get
			{
				if (ᜀ(8))
				{
					return (float)values[8];
				}
				// The default here is -1, unlike the 0 default of the other numeric values.
				return -1f;
			}
			set
			{
				ᜀ(8, value);
			}
		}
	}
}
