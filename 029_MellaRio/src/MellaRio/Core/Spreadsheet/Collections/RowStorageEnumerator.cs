/*
 * Walks the records held in a RecordTableWriter. MoveNext starts at index 0, then asks the table
 * for the index after the current record through SkipRecord2, and stops when that index equals
 * table.Count. Current decodes the record at that index through the RecordExtractor using the
 * table's data provider and Excel version. The formula, row, column and XF accessors read the
 * table directly at the current index and throw InvalidOperationException when no record is
 * current.
 */
using System;
using System.Collections;
using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class RowStorageEnumerator : IEnumerator
	{
		private RecordTableWriter table;

		private RecordExtractor extractor;

		/// <summary>
		/// -1 means no current record, either before the first MoveNext or after the end. Because
		/// the end case sets it back to -1, a later MoveNext starts again from 0.
		/// </summary>
		private int currentIndex = -1;

		private RowStorageEnumerator()
		{
		}

		internal RowStorageEnumerator(RecordTableWriter table, RecordExtractor extractor)
		{
			int index = 14;
			if (table == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("t\f|m!B\u0016\u007f!\u0011\u0003Rh:\0Sw9\u0013B_e/Jt~'\bNh|&K~}b\\ur+G~q", index));
			}
			if (extractor == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("t\f|m!B\u0016\u007f!\u0011\u0003Rh:\0Sw9\u0013B_e/Jt~'\bNh|&K~}b\\ur+G~q", index));
			}
			this.table = table;
			this.extractor = extractor;
		}

		public void Reset()
		{
			currentIndex = -1;
		}

		public bool MoveNext()
		{
			// An empty table yields nothing, even on the first call.
			if (table.Count == 0)
			{
				return false;
			}
			// The first record always sits at index 0, so no skip is needed to reach it.
			if (currentIndex == -1)
			{
				currentIndex = 0;
				return true;
			}
			// SkipRecord2 returns the index that follows the current record; a result equal to
			// table.Count means the last record has been passed.
			int num = table.SkipRecord2(currentIndex);
			if (num != table.Count)
			{
				currentIndex = num;
				return true;
			}
			currentIndex = -1;
			return false;
		}

		public object Current
		{
			get
			{
				return extractor.GetRecord(table.DataProvider, currentIndex, table.ExcelVersion);
			}
		}

		[CLSCompliant(false)]
		internal ArrayFormulaRecord GetFormulaCell()
		{
			int index = 2;
			if (currentIndex == -1)
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("d<~8C^yo\u001cvq}z\f}qs\b]ziA\u001cKyh4Wcj !G~\u0002", index));
			}
			return table.ReadStructure(currentIndex);
		}

		public string GetFormulaStringValue()
		{
			int index = 8;
			if (currentIndex == -1)
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("n \u0001__}#ucx'\u007fc4_+s'\0ioz&I?f?H9d;\bO?c,", index));
			}
			return table.ReadRecordText(currentIndex);
		}

		public int RowIndex
		{
			get
			{
				int index = 4;
				if (currentIndex == -1)
				{
					throw new InvalidOperationException(RecordTableEnumerator.b("G@sa,j{w/j,`'@sZ\0dA+{7pc{-sH/nBw|a~\0lCvi.~", index));
				}
				return table.ReadXfIndex(currentIndex);
			}
		}

		public int ColumnIndex
		{
			get
			{
				int index = 7;
				if (currentIndex == -1)
				{
					throw new InvalidOperationException(RecordTableEnumerator.b("Bqxz}p8{v\"}C/|t#6Yt&{s-PsoR[{e5Wh}X[|-nlN", index));
				}
				return table.ReadRowIndex(currentIndex);
			}
		}

		public int XFIndex
		{
			get
			{
				int index = 8;
				if (currentIndex == -1)
				{
					throw new InvalidOperationException(RecordTableEnumerator.b("X`\u001c!XuMy~.n%zG\0sk&Jbg-p0A{d\b}node|\0\u007fv+Lf{", index));
				}
				return table.ReadRecordCode(currentIndex, false);
			}
		}
	}
}
