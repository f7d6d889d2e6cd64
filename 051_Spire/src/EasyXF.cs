/*
 * Supports binary spreadsheet record writing and text export output. A unary formula token gets
 * its text from a static table keyed by its code byte. Drawing container records build a header
 * struct from their zero-based index and write it after a cell record header. A sorted collection
 * of column info records re-sorts lazily by CombinedValue before each binary search. A formula
 * cell pulls its cached result out of the raw bytes and then rewrites those bytes in place. Export
 * writer classes wrap an output stream and a TextWriter.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spire.DataExport.Common;

internal class UnaryOperatorToken : FormulaToken
{
	public static readonly Hashtable FormatStrings;

	public static readonly ArrayList OperatorChars;

	static UnaryOperatorToken()
	{
		FormatStrings = new Hashtable();
		OperatorChars = new ArrayList();
		// Entries exist only for codes 18 to 21, so any other code byte has no format string.
		FormatStrings[18] = Spire.DataExport.Common.FormatsExport.b("xl80", 7);
		FormatStrings[19] = Spire.DataExport.Common.FormatsExport.b("xl80", 7);
		FormatStrings[20] = Spire.DataExport.Common.FormatsExport.b("xl80", 7);
		FormatStrings[21] = Spire.DataExport.Common.FormatsExport.b("xl80", 7);
		// Shared list holding the two sign characters, the percent sign and both parentheses.
		OperatorChars.AddRange(new char[]
		{
			'+',
			'-',
			'%',
			'(',
			')'
		});
	}

	public UnaryOperatorToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code) : base(code, 1, Spire.DataExport.XLS.Formula.FormulaTokenType.Unary)
	{
	}

	public override string ToFormulaString()
	{
		// The as cast returns null when the table has no string for this token's code byte.
		return FormatStrings[this.GetCodeByte()] as string;
	}
}

internal class RecordCollection : IEnumerable
{
	/// <summary>
	/// Holds the records in insertion order. The indexer casts with as, so an element that is not a
	/// RecordBase reads back as null.
	/// </summary>
	private ArrayList items = new ArrayList();

	public RecordCollection()
	{
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public int Add(RecordBase shap)
	{
		return this.items.Add(shap);
	}

	public void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
	}

	/// <summary>
	/// Both GetFirst and GetLast go through the indexer, so on an empty collection they throw
	/// ArgumentOutOfRangeException rather than returning null.
	/// </summary>
	public RecordBase GetFirst()
	{
		return this[0];
	}

	public int IndexOf(RecordBase shap)
	{
		return this.items.IndexOf(shap);
	}

	public void Insert(int index, RecordBase shap)
	{
		this.items.Insert(index, shap);
	}

	public RecordBase GetLast()
	{
		return this[this.items.Count - 1];
	}

	/// <summary>
	/// Returns the index the record had before removal, or -1 if it was not present, in which case
	/// ArrayList.Remove does nothing.
	/// </summary>
	public int RemoveItem(RecordBase shap)
	{
		int num = this.IndexOf(shap);
		this.items.Remove(shap);
		return num;
	}

	public RecordBase this[int index]
	{
		get
		{
			return this.items[index] as RecordBase;
		}
		set
		{
			this.items[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}
}

internal partial class DrawingContainerRecord : RecordBase
{
	private partial struct RecordHeader
	{
		public uint Instance;

		public uint Version;

		public uint RecordType;

		public uint Flags;

		public DrawingContainerRecord.HeaderExtension Extension;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr dst, IntPtr src, int count);

		public static unsafe int GetSize()
		{
			return sizeof(DrawingContainerRecord.RecordHeader);
		}
	}

	private struct HeaderExtension
	{
		public uint Reserved;

		public uint ShapeId;
	}

	/// <summary>
	/// Zero-based position that every header field is derived from, for example index 0 gives
	/// Instance 1025, RecordType 1 and ShapeId 1.
	/// </summary>
	private int index;

	public DrawingContainerRecord(ushort code, ushort cb, int index) : base(code, cb)
	{
		this.index = index;
	}

	public override void Write(TransferStream s)
	{
		DrawingContainerRecord.RecordHeader record = new DrawingContainerRecord.RecordHeader
		{
			Instance = (uint)(1025 + this.index),
			Version = 2u,
			RecordType = (uint)(this.index + 1),
			Flags = 1u,
			Extension = 
			{
				Reserved = 1u,
				ShapeId = (uint)(this.index + 1)
			}
		};
		// Writes the cell record header with type 61446, then only GetPayloadSize bytes of the
		// serialized struct.
		CellBinaryUtils.WriteCellRecord(61446, this.GetCode(), this.GetOptions(), this.GetPayloadSize(), s);
		byte[] buffer = DrawingContainerRecord.RecordHeader.ToBytes(record);
		s.WriteChunk(buffer, this.GetPayloadSize());
	}

	public override void Write(byte[] data, ref int offset)
	{
		DrawingContainerRecord.RecordHeader record = new DrawingContainerRecord.RecordHeader
		{
			Instance = (uint)(1025 + this.index),
			Version = 2u,
			RecordType = (uint)(this.index + 1),
			Flags = 1u,
			Extension = 
			{
				Reserved = 1u,
				ShapeId = (uint)(this.index + 1)
			}
		};
		// Byte-array counterpart of the stream overload; it must build the same header so both
		// outputs match.
		CellBinaryUtils.WriteCellRecord(61446, this.GetCode(), this.GetOptions(), this.GetPayloadSize(), data, ref offset);
		byte[] array = DrawingContainerRecord.RecordHeader.ToBytes(record);
		Array.Copy(array, 0, data, offset, this.GetPayloadSize());
		// Moves the caller's offset past the copied payload so the next record writes after it.
		offset += this.GetPayloadSize();
	}

	public override unsafe int RecordSize
	{
		get
		{
			// Size of the header struct plus the BIFF header that precedes it.
			return sizeof(DrawingContainerRecord.RecordHeader) + sizeof(BiffHeader);
		}
	}
}

internal partial class PayloadRecord : BiffRecord
{
	public PayloadRecord(DataSourceSession book, ushort id, ushort size, byte[] data) : base(book, id, size, data)
	{
	}

	public byte[] Payload
	{
		get
		{
			// The payload starts at byte 3 of Data, and the length comes from GetPayloadLength. A
			// length of zero yields null.
			byte next = this.GetPayloadLength();
			if (next > 0)
			{
				byte[] array = new byte[(int)next];
				Array.Copy(this.Data, 3, array, 0, array.Length);
				return array;
			}
			return null;
		}
	}

	public byte[] PayloadLength
	{
		set
		{
			byte num = this.GetPayloadLength();
			if (num > 0)
			{
				// Copies the first num bytes of value into Data at offset 3, so value must hold at
				// least that many bytes.
				Array.Copy(value, 0, this.Data, 3, (int)num);
			}
		}
	}
}

internal class SpecialRecord : BiffRecord
{
	public SpecialRecord(DataSourceSession book, ushort id, ushort size, byte[] data) : base(book, id, size, data)
	{
	}
}

internal class DataRecord2 : BiffRecord
{
	public DataRecord2(DataSourceSession book, ushort id, ushort size, byte[] data) : base(book, id, size, data)
	{
	}
}

internal class SortedCollection : RecordCollection2
{
	/// <summary>
	/// Cleared by every add or insert and set by Sort4. TryFindIndex sorts only while it is false.
	/// </summary>
	private bool isSorted;

	public SortedCollection(WorkbookWriter nsctrl) : base(nsctrl)
	{
	}

	public int AddSorted(ColumnInfoRecord value)
	{
		this.isSorted = false;
		return this.AddRecord(value);
	}

	/// <summary>
	/// Clears the sorted flag because the new record can break the ordering.
	/// </summary>
	public void InsertAt(int index, ColumnInfoRecord value)
	{
		this.isSorted = false;
		this.SetRecord(index, value);
	}

	/// <summary>
	/// Binary search on CombinedValue. On a match, index is a matching position. Otherwise it is
	/// the insertion point: for values 2, 5 and 9 with size 6, low becomes 2 and high becomes 1, so
	/// index is 2.
	/// </summary>
	public bool TryFindIndex(uint size, ref int index)
	{
		if (!this.isSorted)
		{
			this.Sort4();
		}

		bool result = false;
		int low = 0;
		int high = this.GetCount() - 1;
		int compare = 0;

		while (low <= high)
		{
			int middle = (low + high) >> 1;
			if (this[middle].CombinedValue < size)
			{
				compare = -1;
			}
			else if (this[middle].CombinedValue > size)
			{
				compare = 1;
			}
			else
			{
				compare = 0;
			}

			if (compare < 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
				if (compare == 0)
				{
					result = true;
					// Setting high below middle ends the loop with low on the matching entry.
					low = middle;
				}
			}
		}

		index = low;
		return result;
	}

	public void Sort4()
	{
		this.SortWith(new SortedCollection.ValueComparer());
		this.isSorted = true;
	}

	public new ColumnInfoRecord this[int index]
	{
		get
		{
			return base[index] as ColumnInfoRecord;
		}
		set
		{
			base[index] = value;
		}
	}

	/// <summary>
	/// Orders records by CombinedValue in ascending order. Both arguments must be ColumnInfoRecord,
	/// or the member access throws.
	/// </summary>
	private class ValueComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			if ((x as ColumnInfoRecord).CombinedValue < (y as ColumnInfoRecord).CombinedValue)
			{
				return -1;
			}
			if ((x as ColumnInfoRecord).CombinedValue > (y as ColumnInfoRecord).CombinedValue)
			{
				return 1;
			}
			return 0;
		}
	}
}

internal class FormulaValueCell : BiffCell
{
	private bool isDisposed;

	private object cellValue;

	private ushort dataLength;

	private byte[] extraData;

	/// <summary>
	/// When bytes 12 and 13 hold 65535, byte 6 selects the kind: 0 gives an empty string and 1
	/// gives a boolean from byte 8, while any other kind leaves the value null. Otherwise bytes 6
	/// to 13 are read as a double. The caller's array is then modified in place.
	/// </summary>
	public FormulaValueCell(DataSourceSession book, ushort id, ushort size, byte[] data) : base(book, id, size, data)
	{
		double value = 0;
		this.cellValue = null;
		byte[] array = null;
		if (CellBinaryUtils.ReadUInt16(data, 12) == 65535)
		{
			switch (data[6])
			{
			case 0:
				this.cellValue = string.Empty;
				break;
			case 1:
				this.cellValue = (data[8] == 1);
				break;
			}
		}
		else
		{
			// Converting 0 only supplies an 8-byte buffer that the cell bytes overwrite.
			array = BitConverter.GetBytes(value);
			Array.Copy(data, 6, array, 0, array.Length);
			this.cellValue = BitConverter.ToDouble(array, 0);
		}

		// Rewrites the cached result area as kind 2 with the 65535 marker, clears bytes 16 to 19
		// and sets bit 1 of the flag byte at 14.
		Array.Clear(data, 6, 8);
		data[6] = 2;
		CellBinaryUtils.WriteUInt16(data, 12, 65535);
		Array.Clear(data, 16, 4);
		data[14] = (byte)(data[14] | 2);
		// A two-byte length at offset 20 gives how many trailing bytes, starting at offset 22, are
		// kept in extraData.
		this.dataLength = CellBinaryUtils.ReadUInt16(data, 20);
		if (this.dataLength > 0)
		{
			this.extraData = new byte[(int)this.dataLength];
			Array.Copy(data, 22, this.extraData, 0, (int)this.dataLength);
		}
	}

	protected override void Dispose(bool disposed)
	{
		// The flag makes repeated Dispose calls skip the release and the base call.
		if (!this.isDisposed)
		{
			try
			{
				if (disposed)
				{
					if (this.extraData != null)
					{
						this.extraData = null;
					}
				}
				this.isDisposed = true;
			}
			finally
			{
				base.Dispose(disposed);
			}
		}
	}

	protected override bool GetBoolValue()
	{
		return true;
	}

	protected override object GetValue()
	{
		return this.cellValue;
	}

	protected override void SetValue(object value)
	{
		this.cellValue = value;
	}

	protected override string GetStringValue()
	{
		// The cast requires the stored value to be a string or null; a boolean or double throws
		// InvalidCastException.
		return (string)this.GetValue();
	}

	protected override void SetValue(string value)
	{
		this.SetValue((object)value);
	}

	public ushort DataLength
	{
		get
		{
			return this.dataLength;
		}
	}

	public byte[] Data2
	{
		get
		{
			return this.extraData;
		}
	}
}

internal abstract class ExportStreamBase : DisposabledObject
{
	private ExportBase exportBase;

	/// <summary>
	/// Can be replaced later through SetOutputStream.
	/// </summary>
	private Stream stream;

	public ExportStreamBase()
	{
	}

	public ExportStreamBase(ExportBase exportBase, Stream stream)
	{
		this.exportBase = exportBase;
		this.stream = stream;
	}

	protected ExportBase GetExportBase()
	{
		return this.exportBase;
	}

	public Stream GetOutputStream()
	{
		return this.stream;
	}

	public void SetOutputStream(Stream value)
	{
		this.stream = value;
	}
}

internal class TextExportWriter : ExportStreamBase
{
	private TextWriter writer;

	public TextExportWriter(ExportBase exportBase, Stream stream, TextWriter textWriter) : base(exportBase, stream)
	{
		this.writer = textWriter;
		StreamWriter streamWriter = this.writer as StreamWriter;
		if (streamWriter != null)
		{
			// AutoFlush pushes each write through to the underlying stream right away.
			streamWriter.AutoFlush = true;
		}
	}

	public void WriteText(string text)
	{
		this.writer.Write(text);
	}

	public void WriteTextLine(string text)
	{
		this.writer.WriteLine(text);
	}

	public void WriteEmptyLine()
	{
		this.WriteTextLine(string.Empty);
	}

	/// <summary>
	/// Writes count copies of c followed by a newline, so '-' with 3 writes "---". A negative count
	/// makes the StringBuilder constructor throw.
	/// </summary>
	public void WriteRepeatedChar(char c, int count)
	{
		StringBuilder stringBuilder = new StringBuilder(count);
		for (int num2 = 0; num2 < count; num2++)
		{
			stringBuilder.Append(c);
		}
		this.WriteTextLine(stringBuilder.ToString());
	}

	public string PadLeftWith(string text, char c, int length)
	{
		return text.PadLeft(length, c);
	}

	public string PadRightWith(string text, char c, int length)
	{
		return text.PadRight(length, c);
	}

	public string CenterPad(string text, char c, int length)
	{
		// The odd extra pad character goes on the right: "ab" with length 7 gives 2 on the left
		// and 3 on the right. If length is shorter than text, both pads are no-ops and text comes
		// back unchanged.
		int num = (length - text.Length) / 2;
		int num2 = length - text.Length - num;
		string s = this.PadLeftWith(text, c, text.Length + num);
		return this.PadRightWith(s, c, s.Length + num2);
	}

	public virtual string GetAlignmentPad(ColumAlign align)
	{
		// Left, Center and Right each return a string from FormatsExport.b; any other alignment
		// gets an empty string.
		int num = 12;
		switch (align)
		{
		case ColumAlign.Left:
			return Spire.DataExport.Common.FormatsExport.b("xl80", num);
		case ColumAlign.Center:
			return Spire.DataExport.Common.FormatsExport.b("xl80", num);
		case ColumAlign.Right:
			return Spire.DataExport.Common.FormatsExport.b("xl80", num);
		default:
			return string.Empty;
		}
	}

	public TextWriter GetWriter()
	{
		return this.writer;
	}

	public void SetWriter(TextWriter value)
	{
		this.writer = value;
	}
}

internal class CompositeExportWriter : TextExportWriter
{
	private RecordExporter streamExporter;

	public CompositeExportWriter(ExportBase exportBase, Stream stream, TextWriter textWriter) : base(exportBase, stream, textWriter)
	{
		// The record exporter shares the same export object and output stream as the text writer.
		this.streamExporter = new RecordExporter(exportBase, stream);
	}

	public RecordExporter GetStreamExporter()
	{
		return this.streamExporter;
	}
}
