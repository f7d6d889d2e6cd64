using Spire.License.Content;
using MellaRio.Core.Spreadsheet.Formatting;
using System;
using System.Collections;
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class FormulaRecord4 : CellStyle9
	{
		private byte[] formulaBytes;
		/// <summary>
		/// Entries are boxed ushort values, since every reader unboxes them as ushort. Null and an
		/// empty list both mean nothing is selected.
		/// </summary>
		private ArrayList columnIndexes;
		private bool isShared;
		private RepeatMode2 resultType;
		private int sharedRefCount;
		private int tokenCount;
		private int sheetIndex;
		private int repeatCount = 1;
		private int maxWidth = 8;
		internal FormulaRecord4(SheetContext2 context) : base(context, RecordKind.ListBox, context)
		{
		}
		internal byte[] FormulaBytes
		{
			get
			{
				return this.formulaBytes;
			}
			set
			{
				this.formulaBytes = value;
			}
		}
		public string Formula3
		{
			get
			{
				if (this.formulaBytes == null)
				{
					return null;
				}
				string result = this.GetFormat().rcy().amdi(0, this.formulaBytes.Length, this.formulaBytes, 0, 0, false);
				if (result != null && result != "" && result[0] == '=')
				{
					return result.Substring(1);
				}
				return result;
			}
		}
		public string Formula
		{
			set
			{
				// Empty or null text clears the formula, so ItemCount then reports 0.
				if (value == null || value == "")
				{
					this.formulaBytes = null;
					return;
				}
				try
				{
					bool routed = false;
					byte[] array = StreamFormatRouter.Route(this.GetFormat(), this.GetMetrics().juy(), value, false, true, false, out routed);
					if (routed)
					{
						this.formulaBytes = array;
					}
					else
					{
						// When routing fails, the text is looked up instead. The second element of
						// the result is the found index, with -1 meaning no match, which leaves no
						// formula.
						int[] array2 = this.GetFormat().rdc().orz(this.GetMetrics().juy(), value, false, false);
						int index = array2[1];
						if (index == -1)
						{
							this.formulaBytes = null;
						}
						else
						{
							array = new byte[]
							{
								35,
								0,
								0,
								0,
								0
							};
							// Writes index + 1 into bytes 1 and 2 of the five-byte token. For
							// example, index 4 stores 5 there.
							Array.Copy(BitConverter.GetBytes(index + 1), 0, array, 1, 2);
							this.formulaBytes = array;
						}
					}
				}
				catch
				{
					// On any exception, the text is compiled again with a fixed prefix, so the
					// setter itself never throws.
					this.formulaBytes = this.GetFormat().rew().CompileFormula("#R!<" + value, 0, 0, ParseOptions.None, ValueKind.None, false, false);
				}
			}
		}
		internal CellRange7 ParsedRange
		{
			get
			{
				bool flag;
				return CodecSelector.ExtractSegment(this.GetFormat(), this.formulaBytes, 0, 0, 0, out flag);
			}
		}
		public int ItemCount
		{
			get
			{
				int result;
				if (this.formulaBytes == null)
				{
					result = 0;
				}
				else
				{
					CellRange7 range = this.ParsedRange;
					// The count is StartColumn minus StartRow plus one. For example, StartRow 2
					// and StartColumn 6 gives 5.
					result = range.StartColumn - range.StartRow + 1;
				}
				return result;
			}
		}
		public int FirstColumn
		{
			get
			{
				int result;
				if (this.columnIndexes == null)
				{
					result = -1;
				}
				else if (this.columnIndexes.Count == 0)
				{
					result = -1;
				}
				else
				{
					result = (int)(ushort)this.columnIndexes[0];
				}
				return result;
			}
		}
		public void SetColumnIndex(int index)
		{
			// The linked cell is updated only when Data() holds a range that parses, which is when
			// flag is true.
			if (this.Data() != null)
			{
				byte[] array = this.Data();
				bool flag;
				CellRange7 range = CodecSelector.ExtractSegment(this.GetFormat(), array, 0, 0, 0, out flag);
				if (flag)
				{
					Cell3 cell = this.GetMetrics().jsq().adzx(range.StartRow, range.EndRow, false);
					// In Multiple mode the index argument is ignored. A numeric cell value is
					// capped at ItemCount, and anything else becomes 0.
					if (this.resultType == RepeatMode2.Multiple)
					{
						if (cell.ValueType() == CellType2.Number)
						{
							int num = cell.ConvertToInt();
							int count = this.ItemCount;
							if (num > count)
							{
								num = count;
							}
							cell.SetInt(num);
						}
						else
						{
							cell.SetInt(0);
						}
					}
					else if (index < 0)
					{
						cell.ParseAndSetText(null);
					}
					else
					{
						// The cell stores a one-based position capped at ItemCount. With index 9
						// and 5 items, it stores 5.
						int num = index + 1;
						int count = this.ItemCount;
						if (num > count)
						{
							num = count;
						}
						cell.SetInt(num);
					}
				}
			}
			// Only -1 clears the selection. Other values outside 0..65535 throw, and a valid index
			// replaces the whole list with one entry.
			if (index == -1)
			{
				this.columnIndexes = null;
				return;
			}
			if (index < 0 || index > 65535)
			{
				throw new ArgumentException("You should specify a value greater or equal to zero. -or-index equal to -1.");
			}
			if (this.columnIndexes == null)
			{
				this.columnIndexes = new ArrayList();
			}
			this.columnIndexes.Clear();
			this.columnIndexes.Add((ushort)index);
		}
		/// <summary>
		/// Sets the list directly, with no range check and no write to the linked cell.
		/// </summary>
		internal void ResetToColumn(int index)
		{
			if (index == -1)
			{
				this.columnIndexes = null;
			}
			else
			{
				this.columnIndexes = new ArrayList();
				this.columnIndexes.Add((ushort)index);
			}
		}
		public void UpdateColumn(int index, bool selected)
		{
			if (index < 0 || index >= this.ItemCount)
			{
				throw new ArgumentException("You should specify a value greater or equal to zero. -or-index equal to -1.");
			}
			// Single mode, or an empty selection, goes through SetColumnIndex. Selecting there
			// replaces the list, and deselecting clears it entirely.
			if (this.ResultType == RepeatMode2.Single || this.columnIndexes == null || this.columnIndexes.Count == 0)
			{
				if (selected)
				{
					this.SetColumnIndex(index);
				}
				else
				{
					this.SetColumnIndex(-1);
				}
				return;
			}
			bool found = false;
			// Removes only the first match when deselecting. It adds an index only when it is
			// absent, so this path never creates duplicates.
			for (int i = 0; i < this.columnIndexes.Count; i++)
			{
				if ((ushort)this.columnIndexes[i] == index)
				{
					found = true;
					if (!selected)
					{
						this.columnIndexes.RemoveAt(i);
					}
					break;
				}
			}
			if (selected && !found)
			{
				this.columnIndexes.Add((ushort)index);
			}
		}
		public bool ContainsColumn(int index)
		{
			if (this.columnIndexes != null && this.columnIndexes.Count != 0)
			{
				foreach (ushort column in this.columnIndexes)
				{
					if ((int)column == index)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Hands out the list itself, not a copy. Any entries added through it must be boxed
		/// ushort, or the unboxing reads elsewhere fail.
		/// </summary>
		internal ArrayList ColumnIndexes
		{
			get
			{
				return this.columnIndexes;
			}
			set
			{
				this.columnIndexes = value;
			}
		}
		public bool IsShared
		{
			get
			{
				return this.isShared;
			}
			set
			{
				this.isShared = value;
			}
		}
		public RepeatMode2 ResultType
		{
			get
			{
				return this.resultType;
			}
			set
			{
				this.resultType = value;
			}
		}
		internal int SharedRefCount
		{
			get
			{
				return this.sharedRefCount;
			}
			set
			{
				this.sharedRefCount = value;
			}
		}
		internal int TokenCount
		{
			get
			{
				return this.tokenCount;
			}
			set
			{
				this.tokenCount = value;
			}
		}
		internal int SheetIndex
		{
			get
			{
				return this.sheetIndex;
			}
			set
			{
				this.sheetIndex = value;
			}
		}
		internal int RepeatCount
		{
			get
			{
				return this.repeatCount;
			}
			set
			{
				this.repeatCount = value;
			}
		}
		public int MaxWidth
		{
			get
			{
				return this.maxWidth;
			}
			set
			{
				this.maxWidth = value;
			}
		}
		internal void CopyFrom(FormulaRecord4 source, CopyOptions options)
		{
			// The base state is copied first. The formula bytes are then converted from the
			// source's format into this record's format rather than shared.
			base.CopyFrom(source, options);
			this.resultType = source.resultType;
			this.isShared = source.isShared;
			this.formulaBytes = FormulaCodec.ExtractRange(source.GetFormat(), this.GetFormat(), source.formulaBytes, 0, 0, 0);
			if (source.columnIndexes != null)
			{
				// Builds a new list so the two records do not share one selection. The remaining
				// integer fields keep this record's own values.
				this.columnIndexes = new ArrayList();
				foreach (ushort value in source.columnIndexes)
				{
					this.columnIndexes.Add(value);
				}
				return;
			}
			this.columnIndexes = null;
		}
	}
}
