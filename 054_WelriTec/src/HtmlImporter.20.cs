/*
 * Two nested helpers of the HTML importer. CellContext decides whether a table cell holds real
 * content, spreads or scales cell widths, pads its ColumnWidths list, and records which grid
 * positions in each row are taken in a BitRangeMap so the next free column can be found.
 * FormatSnapshot keeps character and paragraph formatting as boxed values in a dictionary keyed by
 * small integer constants. Each of its getters falls back to a fixed default when its key has no
 * stored value.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	internal partial class CellContext
	{
		/// <summary>
		/// Scans every paragraph item and returns false as soon as it meets non-empty text, a
		/// picture, a field or a nested table. Otherwise the result is whatever the last non-text
		/// item set, and it is true when the cell has no children or only empty text.
		/// </summary>
		private bool CellHasContent(TableCell cell)
		{
			DocumentObject documentObject = null;
			ParagraphBase paragraphBase = null;
			bool result = true;
			IEnumerator enumerator = cell.ChildObjects.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					documentObject = (DocumentObject)enumerator.Current;
					if (documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
					{
						IEnumerator enumerator2 = ((Paragraph)documentObject).Items.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								paragraphBase = (ParagraphBase)enumerator2.Current;
								if (paragraphBase.DocumentObjectType == DocumentObjectType.TextRange)
								{
									// Empty text neither returns nor changes the running result.
									if (((TextRange)paragraphBase).Text != "")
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
									// Each later item overwrites the result, so a break or mark
									// after some other item type turns it back to true.
									result = true;
								}
								else
								{
									result = false;
								}
							}
						}
						finally
						{
							IDisposable disposable = enumerator2 as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
					else if (documentObject.DocumentObjectType == DocumentObjectType.Table)
					{
						return false;
					}
				}
				return result;
			}
			finally
			{
				IDisposable disposable2 = enumerator as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
		}

		/// <summary>
		/// Takes the widths of the excluded columns, less 3 each, and shares that total equally
		/// among the row's remaining cells.
		/// </summary>
		private void DistributeCellWidths(ArrayList excludedCells, TableRow row, ArrayList spanCells)
		{
			float num = 0f;
			IEnumerator enumerator = excludedCells.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					int value = (int)enumerator.Current;
					num += (float)ColumnWidths[value] - 3f;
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
			int count = row.Cells.Count;
			int num2 = count - excludedCells.Count;
			// Example: excluded {1}, ColumnWidths[1] = 53, three cells, so 50 / 2 = 25 is added to
			// cells 0 and 2.
			float num3 = num / (float)num2;
			for (int i = 0; i < row.Cells.Count; i++)
			{
				if (!excludedCells.Contains(i))
				{
					row.Cells[i].Width += num3;
				}
			}
		}

		/// <summary>
		/// Gives cells whose width is unset (0 or 3) a width based on the widest row, and rebuilds
		/// the matching grid boundaries.
		/// </summary>
		private void ScaleTableGrid(Table table, float totalWidth)
		{
			int num = 0;
			for (int i = 0; i < table.Rows.Count; i++)
			{
				int count = table.Rows[i].Cells.Count;
				if (count > num)
				{
					num = count;
				}
			}
			// Example: totalWidth 300 and a widest row of 4 cells gives 75 per unit.
			float num2 = totalWidth / (float)num;
			for (int j = 0; j < table.Rows.Count; j++)
			{
				for (int k = 0; k < table.Rows[j].Cells.Count; k++)
				{
					TableCell cell = table.Rows[j].Cells[k];
					// Boundary k+1 is derived from boundary k, so only columns that have a
					// following grid entry are touched. A later row overwrites boundaries set by
					// an earlier one.
					if ((cell.Width == 0f || cell.Width == 3f) && table.TableGrid.Count > k + 1)
					{
						cell.Width = cell.alg * num2;
						// Grid entries are cumulative: each boundary is the previous boundary plus
						// this cell's width times 20.
						table.TableGrid[k + 1] = table.TableGrid[k] + cell.Width * 20f;
					}
				}
			}
			table.bii();
		}

		private void ApplyTableLayout(Table table)
		{
		}

		/// <summary>
		/// Each call adds a placeholder width of 1 and calls IncrementRowCount once.
		/// </summary>
		internal void AppendDefaultWidth()
		{
			ColumnWidths.Add(1f);
			IncrementRowCount();
		}

		/// <summary>
		/// Pads with default widths until the count is reached, and does nothing if there are
		/// already enough.
		/// </summary>
		internal void EnsureColumnCount(int count)
		{
			while (ColumnWidths.Count < count)
			{
				AppendDefaultWidth();
			}
		}

		internal void SetBitRange(int row, int column, int rowCount, int columnCount)
		{
			bitMap.SetRange(row, column, rowCount, columnCount);
		}

		internal int GetBitIndex(int row)
		{
			return bitMap.FindSetBitIndex(row);
		}

		/// <summary>
		/// Per-row bitmap of occupied columns, 16 columns per ushort word, with column 0 in the
		/// word's highest bit.
		/// </summary>
		internal class BitRangeMap
		{
			/// <summary>
			/// Outer list indexed by row, inner list by word; both grow on demand and new words
			/// start at zero.
			/// </summary>
			private System.Collections.Generic.List<System.Collections.Generic.List<ushort>> bitRows;

			private int bitsPerWord;

			public BitRangeMap()
			{
				bitRows = new System.Collections.Generic.List<System.Collections.Generic.List<ushort>>();
				bitsPerWord = 16;
			}

			internal void SetRange(int row, int column, int rowCount, int columnCount)
			{
				// Example: column 14 with columnCount 4 gives lastColumn 17, words 0 to 1, start
				// bit 14, end bit 1.
				int lastColumn = column + columnCount - 1;
				int num = column / bitsPerWord;
				int num2 = column % bitsPerWord;
				int num3 = lastColumn / bitsPerWord;
				int lastBit = lastColumn % bitsPerWord;
				int lastRow = row + rowCount - 1;
				// Adds empty rows up to the last one covered, so indexing below cannot go out of
				// range.
				while (bitRows.Count <= lastRow)
				{
					bitRows.Add(new System.Collections.Generic.List<ushort>());
				}
				for (int i = row; i <= lastRow; i++)
				{
					System.Collections.Generic.List<ushort> list = bitRows[i];
					while (list.Count <= num3)
					{
						list.Add(0);
					}
					int num4 = list[num];
					if (num == num3)
					{
						for (int k = num2; k <= lastBit; k++)
						{
							// Bit for column offset k is 1 << (15 - k); the range lies inside one
							// word here.
							num4 |= 1 << bitsPerWord - k - 1;
						}
					}
					else
					{
						// Sets offset num2 through the end of the first word; for start bit 14
						// that is 0b11.
						num4 |= (1 << bitsPerWord - num2) - 1;
						for (int j = num + 1; j < num3; j++)
						{
							list[j] = ushort.MaxValue;
						}
						int num5 = list[num3];
						// Sets offsets 0 through lastBit of the last word; the int has extra high
						// bits, which the ushort cast drops (0xC000 for lastBit 1).
						num5 |= ~((1 << bitsPerWord - lastBit - 1) - 1);
						list[num3] = (ushort)num5;
					}
					// The first word is written last, from the value read before the loop, and
					// this matters when the range spans words.
					list[num] = (ushort)num4;
				}
			}

			/// <summary>
			/// Returns the column index of the first clear bit in the row, which is 0 when the row
			/// was never set.
			/// </summary>
			internal int FindSetBitIndex(int row)
			{
				if (bitRows.Count <= row)
				{
					return 0;
				}
				System.Collections.Generic.List<ushort> list = bitRows[row];
				for (int i = 0; i < list.Count; i++)
				{
					ushort word = list[i];
					int num = CountLeadingZeros(word);
					if (num != -1)
					{
						return i * bitsPerWord + num;
					}
				}
				// All words are full, so the first free column is the one just past the last word.
				return list.Count * bitsPerWord;
			}

			/// <summary>
			/// Returns the number of leading set bits from the high end (the first clear offset),
			/// or -1 for a full word.
			/// </summary>
			private int CountLeadingZeros(ushort value)
			{
				if (value == 0)
				{
					return 0;
				}
				if (value == ushort.MaxValue)
				{
					return -1;
				}
				int num = 0;
				ushort inverted = (ushort)(~value);
				ushort num2;
				// Binary search for the bit length of the inverted value; 16 minus that length is
				// the count of leading ones. Example: 0xC000 inverts to 0x3FFF, whose length of 14
				// gives 2.
				if ((num2 = (ushort)(inverted >> 8)) > 0)
				{
					num += 8;
					inverted = num2;
				}
				if ((num2 = (ushort)(inverted >> 4)) > 0)
				{
					num += 4;
					inverted = num2;
				}
				if ((num2 = (ushort)(inverted >> 2)) > 0)
				{
					num += 2;
					inverted = num2;
				}
				if ((num2 = (ushort)(inverted >> 1)) > 0)
				{
					num += 1;
					inverted = num2;
				}
				if ((inverted & 1) > 0)
				{
					num += 1;
				}
				return bitsPerWord - num;
			}
		}
	}

	internal partial class FormatSnapshot
	{
		/// <summary>
		/// The keys index propertyValues; the getters below use the same numbers as literals.
		/// </summary>
		internal const short FontSizeKey = 0;

		internal const short FontNameKey = 1;

		internal const short BoldKey = 2;

		internal const short ItalicKey = 3;

		internal const short UnderlineKey = 4;

		internal const short StrikethroughKey = 5;

		internal const short ForeColorKey = 6;

		internal const short BackColorKey = 7;

		internal const short CharacterSpacingKey = 8;

		internal const short HiddenKey = 9;

		internal const short ShadingKey = 10;

		internal const short HighlightKey = 11;

		internal const short CapsKey = 12;

		internal const short SmallCapsKey = 13;

		internal const short BorderKey = 14;

		internal const short KerningKey = 15;

		internal const short VerticalAlignmentKey = 16;

		internal const short ShadowKey = 17;

		internal const short PageBreakBeforeKey = 18;

		internal const short PictureKey = 19;

		internal const short OutlineKey = 20;

		internal const short FirstLineIndentKey = 21;

		internal const short LeftIndentKey = 22;

		internal const short RightIndentKey = 23;

		internal const short JustificationKey = 24;

		internal const short LineSpacingKey = 25;

		/// <summary>
		/// Holds boxed values, so each getter's unboxing cast needs the exact type the matching
		/// setter stored.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, object> propertyValues;

		public bool IsSealed;

		public bool IsDirty;

		public bool IsVisible;

		public BuiltinStyle BuiltinStyleId;

		/// <summary>
		/// Defaults to 0 when no spacing has been stored.
		/// </summary>
		public float LineSpacing
		{
			get
			{
				if (HasValue(25))
				{
					return (float)propertyValues[25];
				}
				return 0f;
			}
			set
			{
				StoreValue(25, value);
			}
		}

		public System.Drawing.Image Picture
		{
			get
			{
				if (HasValue(19))
				{
					return (System.Drawing.Image)propertyValues[19];
				}
				return null;
			}
			set
			{
				StoreValue(19, value);
			}
		}

		/// <summary>
		/// Indent and justification values are shorts and default to 0.
		/// </summary>
		public short FirstLineIndent
		{
			get
			{
				if (HasValue(21))
				{
					return (short)propertyValues[21];
				}
				return 0;
			}
			set
			{
				StoreValue(21, value);
			}
		}

		public short LeftIndent
		{
			get
			{
				if (HasValue(22))
				{
					return (short)propertyValues[22];
				}
				return 0;
			}
			set
			{
				StoreValue(22, value);
			}
		}

		public short RightIndent
		{
			get
			{
				if (HasValue(23))
				{
					return (short)propertyValues[23];
				}
				return 0;
			}
			set
			{
				StoreValue(23, value);
			}
		}

		public short Justification
		{
			get
			{
				if (HasValue(24))
				{
					return (short)propertyValues[24];
				}
				return 0;
			}
			set
			{
				StoreValue(24, value);
			}
		}

		/// <summary>
		/// Defaults to HtmlPageBreak.Auto.
		/// </summary>
		public HtmlPageBreak PageBreakBefore
		{
			get
			{
				if (HasValue(18))
				{
					return (HtmlPageBreak)propertyValues[18];
				}
				return HtmlPageBreak.Auto;
			}
			set
			{
				StoreValue(18, value);
			}
		}

		/// <summary>
		/// Boolean properties are written through StoreFlag rather than StoreValue, and read back
		/// as false when unset.
		/// </summary>
		public bool Bold
		{
			get
			{
				if (HasValue(2))
				{
					return (bool)propertyValues[2];
				}
				return false;
			}
			set
			{
				StoreFlag(2, value);
			}
		}

		public bool Underline
		{
			get
			{
				if (HasValue(4))
				{
					return (bool)propertyValues[4];
				}
				return false;
			}
			set
			{
				StoreFlag(4, value);
			}
		}

		public bool Italic
		{
			get
			{
				if (HasValue(3))
				{
					return (bool)propertyValues[3];
				}
				return false;
			}
			set
			{
				StoreFlag(3, value);
			}
		}

		public bool Strikethrough
		{
			get
			{
				if (HasValue(5))
				{
					return (bool)propertyValues[5];
				}
				return false;
			}
			set
			{
				StoreFlag(5, value);
			}
		}

		public SubSuperScript VerticalAlignment
		{
			get
			{
				if (HasValue(16))
				{
					return (SubSuperScript)propertyValues[16];
				}
				return SubSuperScript.None;
			}
			set
			{
				StoreValue(16, value);
			}
		}

		/// <summary>
		/// Both colors read as Color.Empty when unset.
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get
			{
				if (HasValue(6))
				{
					return (System.Drawing.Color)propertyValues[6];
				}
				return System.Drawing.Color.Empty;
			}
			set
			{
				StoreValue(6, value);
			}
		}

		public System.Drawing.Color BackColor
		{
			get
			{
				if (HasValue(7))
				{
					return (System.Drawing.Color)propertyValues[7];
				}
				return System.Drawing.Color.Empty;
			}
			set
			{
				StoreValue(7, value);
			}
		}

		/// <summary>
		/// Reads as string.Empty when no font name has been stored.
		/// </summary>
		public string FontName
		{
			get
			{
				if (HasValue(1))
				{
					return (string)propertyValues[1];
				}
				return string.Empty;
			}
			set
			{
				StoreValue(1, value);
			}
		}

		/// <summary>
		/// Defaults to 12 when unset, unlike the other numeric properties.
		/// </summary>
		public float FontSize
		{
			get
			{
				if (HasValue(0))
				{
					return (float)propertyValues[0];
				}
				return 12f;
			}
			set
			{
				StoreValue(0, value);
			}
		}

		/// <summary>
		/// -1 is returned when unset, which tells it apart from an explicit spacing of 0.
		/// </summary>
		public float CharacterSpacing
		{
			get
			{
				if (HasValue(8))
				{
					return (float)propertyValues[8];
				}
				return -1f;
			}
			set
			{
				StoreValue(8, value);
			}
		}

		public bool Hidden
		{
			get
			{
				if (HasValue(9))
				{
					return (bool)propertyValues[9];
				}
				return false;
			}
			set
			{
				StoreFlag(9, value);
			}
		}
	}
}
