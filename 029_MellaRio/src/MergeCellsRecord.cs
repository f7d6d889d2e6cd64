/*
 * Holds the merged-cell areas of a spreadsheet record as a 16-bit count followed by one 8-byte
 * entry per area. ParseStructure reads the count, checks the record length against it and builds
 * one CellRange2 per entry. InfillInternalData writes them back and refreshes the stored length.
 * The nested CellRange2 keeps inclusive row and column bounds and supports shifting, cell counting
 * and value equality.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.MergeCells)]
[CLSCompliant(false)]
internal class MergeCellsRecord : BiffRecordRaw, IRecordStorage
{
	public const int MaxRangeCount = 1027;
	private const int CountSize = 2;
	private const int RangeSize = 8;
	[FieldLayout(0, 2)]
	private ushort rangeCount;
	private CellRange2[] ranges;

	public ushort GetRangeCount()
	{
		return rangeCount;
	}

	public CellRange2[] GetRanges()
	{
		return ranges;
	}

	/// <summary>
	/// The count is cast to ushort, so arrays longer than 65535 wrap, and a null array throws when
	/// its Length is read.
	/// </summary>
	public void SetRanges(CellRange2[] value)
	{
		ranges = value;
		rangeCount = (ushort)ranges.Length;
	}

	public override int MinimumRecordSize => GetHeaderSize();
	public int GetHeaderSize()
	{
		return 2;
	}

	public MergeCellsRecord()
	{
	}

	public MergeCellsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public MergeCellsRecord(int iReserve) : base(iReserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		rangeCount = provider.ReadUInt16(offset);
		offset += 2;
		// The array is allocated before CheckLength runs, so a length mismatch throws only after
		// the allocation.
		ranges = new CellRange2[rangeCount];
		CheckLength();
		for (int i = 0; i < rangeCount; i++)
		{
			// Each entry stores first row, last row, first column and last column, matching the
			// CellRange2 constructor's parameter order.
			ranges[i] = new CellRange2((int)provider.ReadUInt16(offset), (int)provider.ReadUInt16(offset + 2), (int)provider.ReadUInt16(offset + 4), (int)provider.ReadUInt16(offset + 6));
			offset += 8;
		}
	}

	public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		provider.WriteUInt16(offset, rangeCount);
		// The length comes from ranges.Length while the loop uses rangeCount; the two stay equal
		// when ranges are set through SetRanges, Initialize or parsing.
		m_iLength = GetStoreSize(version);
		offset += 2;
		for (int i = 0; i < rangeCount; i++)
		{
			provider.WriteUInt16(offset, (ushort)ranges[i].GetTop());
			provider.WriteUInt16(offset + 2, (ushort)ranges[i].GetBottom());
			provider.WriteUInt16(offset + 4, (ushort)ranges[i].GetLeft());
			provider.WriteUInt16(offset + 6, (ushort)ranges[i].GetRight());
			offset += 8;
		}
	}

	private void CheckLength()
	{
		// The length must be exactly 2 + 8 per range; for example, three ranges require 26 bytes.
		if (m_iLength != rangeCount * 8 + 2)
		{
			throw new TableLoadException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return 2 + ranges.Length * 8;
	}

	/// <summary>
	/// After validation, the existing array is reused when the count already matches. Array.Copy
	/// copies references, so the record shares CellRange2 objects with sourceRanges. For example,
	/// startIndex 2 and count 3 pass for a length of 5 but fail for a length of 4.
	/// </summary>
	public void Initialize(int startIndex, int count, CellRange2[] sourceRanges)
	{
		if (sourceRanges == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		int length = sourceRanges.Length;
		if (startIndex < 0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		if (count < 0 || startIndex + count > length)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		if (rangeCount != count || ranges == null)
		{
			ranges = new CellRange2[count];
			rangeCount = (ushort)count;
		}
		Array.Copy(sourceRanges, startIndex, ranges, 0, count);
	}

	[CLSCompliant(false)]
	internal class CellRange2 : ICloneable
	{
		private int top;
		private int bottom;
		private int left;
		private int right;

		private CellRange2()
		{
		}

		public CellRange2(CellRange2 range) : this(range.GetTop(), range.GetBottom(), range.GetLeft(), range.GetRight())
		{
		}

		public CellRange2(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			top = firstRow;
			bottom = lastRow;
			left = firstColumn;
			right = lastColumn;
		}

		public int GetTop()
		{
			return top;
		}

		public int GetBottom()
		{
			return bottom;
		}

		public void SetBottom(int value)
		{
			bottom = value;
		}

		public int GetLeft()
		{
			return left;
		}

		public int GetRight()
		{
			return right;
		}

		public void SetRight(int value)
		{
			right = value;
		}

		/// <summary>
		/// Bounds are inclusive, so rows 2 to 4 in a single column give 3 * 1 = 3 cells.
		/// </summary>
		public int GetCellCount()
		{
			return (bottom - top + 1) * (right - left + 1);
		}

		public void Offset(int rowDelta, int columnDelta)
		{
			bottom += rowDelta;
			top += rowDelta;
			left += columnDelta;
			right += columnDelta;
		}

		/// <summary>
		/// FromLTRB sets the width to right minus left, so a single-cell range gives a rectangle of
		/// width and height 0.
		/// </summary>
		internal Rectangle ToRectangle()
		{
			return Rectangle.FromLTRB(left, top, right, bottom);
		}

		/// <summary>
		/// Every field is an int, so the memberwise copy is fully independent of the source.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Two nulls count as equal, and a null compared with a non-null range does not.
		/// </summary>
		public static bool AreEqual(CellRange2 first, CellRange2 second)
		{
			if (first == null)
			{
				return second == null;
			}
			if (second == null)
			{
				return false;
			}
			return first.Equals(second);
		}

		/// <summary>
		/// An object that is not a CellRange2 throws ArgumentException instead of returning false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			CellRange2 item = obj as CellRange2;
			if (item == null)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			}
			if (left != item.left)
			{
				return false;
			}
			if (right != item.right)
			{
				return false;
			}
			if (top != item.top)
			{
				return false;
			}
			return bottom == item.bottom;
		}

		public override int GetHashCode()
		{
			// The hash combines only the four fields that Equals compares, so equal ranges always
			// hash alike.
			return left.GetHashCode() | right.GetHashCode() | bottom.GetHashCode() | top.GetHashCode();
		}
	}
}
