/*
 * Parses a byte array of property codes and their operands. It copies the data into a reusable
 * memory stream, reads each 16-bit code, works out its operand size, takes bits 10 to 12 as a
 * kind, and hands the operand to the applier. Reference codes instead read a 32-bit offset, fetch
 * a block through the table reader, and parse it with a nested writer.
 */
using System;
using System.IO;
using System.Text;

internal class PropertyWriter
{
	internal PropertyWriter(IPrlApplier applier, BinaryReader tableReader)
	{
		// The buffer starts at 1024 bytes and grows when longer data is written; bytes left over
		// past data.Length are never read because the loop stops there.
		Stream underlyingStream = new MemoryStream();
		underlyingStream.SetLength(1024L);
		this.buffer = new BinaryReader(underlyingStream);
		this.applier = applier;
		this.tableReader = tableReader;
	}

	/// <summary>
	/// PHugePapx counts as a reference only when it is the first code, and PTableProps only while
	/// strict.
	/// </summary>
	private bool IsReference(SprmCode code, int index)
	{
		if (code == SprmCode.PHugePapx)
		{
			return index == 0;
		}
		if (code == SprmCode.PTableProps)
		{
			return this.isStrict;
		}
		return false;
	}

	internal void Parse(byte[] data)
	{
		if (data == null)
		{
			return;
		}
		Stream stream = this.buffer.BaseStream;
		stream.Position = 0L;
		stream.Write(data, 0, data.Length);
		stream.Position = 0L;
		int index = 0;
		while (stream.Position < data.Length)
		{
			SprmCode code = (SprmCode)this.buffer.ReadUInt16();
			int size = PropertyWriter.ReadOperandSize(this.buffer, code);
			// Mask 7168 is 0x1C00, so for code 0x2403 the kind is 0x0400 >> 10, which is 1.
			RecordKind3 kind = (RecordKind3)(((int)code & 7168) >> 10);
			if (this.IsReference(code, index))
			{
				int offset = this.buffer.ReadInt32();
				ByteBlock block = ParagraphPropertyBytes.__n5feceb66ffc86f38d952786c(this.tableReader, offset);
				if (this.nested == null)
				{
					this.nested = new PropertyWriter(this.applier, this.tableReader);
				}
				// The one nested writer is reused for every reference and takes the current strict
				// flag each time.
				this.nested.IsStrict = this.isStrict;
				this.nested.Parse(block.jtl());
				// Jumping to the end stops parsing this array after a reference.
				stream.Position = (long)data.Length;
			}
			else
			{
				int start = (int)stream.Position;
				int end = start + size;
				this.applier.__n5feceb66ffc86f38d952786c(code, kind, size, this.buffer);
				// Re-seeking to the operand's end keeps the next code aligned even if the applier
				// read more or fewer bytes.
				if (stream.Position != (long)end)
				{
					stream.Position = (long)end;
				}
			}
			index++;
		}
	}

	internal static int GetFieldSize(SprmCode code)
	{
		// Mask 57344 is 0xE000, so the top three bits index operandSizes; for example, 0x6000
		// gives index 3, which is 4 bytes.
		int index = ((int)code & 57344) >> 13;
		return PropertyWriter.operandSizes[index];
	}

	private static int ReadOperandSize(BinaryReader reader, SprmCode code)
	{
		int size = PropertyWriter.GetFieldSize(code);
		// A zero entry, index 6, marks a variable-length operand whose size is read from the
		// stream.
		if (size != 0)
		{
			return size;
		}
		if (code == SprmCode.PChgTabs)
		{
			int length = reader.ReadByte();
			// A PChgTabs length byte of 255 throws InvalidOperationException.
			if (length == 255)
			{
				throw new InvalidOperationException(Encoding.ASCII.GetString(new byte[]
				{
					35,
					123,
					35,
					125
				}));
			}
			return length;
		}
		else
		{
			if (code == SprmCode.TDefTable10 || code == SprmCode.TDefTable)
			{
				// These table codes carry a 16-bit length, and the size used is one less than it.
				return (int)(reader.ReadUInt16() - 1);
			}
			return reader.ReadByte();
		}
	}

	internal bool IsStrict
	{
		set
		{
			this.isStrict = value;
		}
	}

	private readonly BinaryReader buffer;
	private readonly IPrlApplier applier;
	private readonly BinaryReader tableReader;
	private PropertyWriter nested;
	private static readonly byte[] operandSizes = new byte[]
	{
		1,
		1,
		2,
		4,
		2,
		2,
		0,
		3
	};
	internal static bool isTracing = false;
	private bool isStrict = true;
}
