/*
 * Decodes one segment into a Block and serializes several small binary records.
 * GlyphTableLoader.Parse first has ReadHeader fill the flag tables and coordinate arrays. It then
 * collects items from qualifying earlier decoders and picks lookup tables from the flags. When a
 * header flag asks for codes, it reads a run-length coded table of per-item code lengths. The
 * Block it builds is either stored through the stepper or merged into a block taken from a handle.
 * The other classes read and write a bit-packed entry, a length-prefixed list of operations, and
 * fixed-stride table records keyed by long values.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class GlyphTableLoader : FontProgramBase
{
	/// <summary>
	/// Loaded from a second two-value read only when a header flag is set; otherwise it stays as
	/// constructed, and the table selectors in Parse read from that state.
	/// </summary>
	private FlagRegistry tableFlags;

	private FlagTable headerFlags;

	/// <summary>
	/// Two-slot coordinate pairs that ReadHeader fills only when the bounds flag is set and the
	/// mode is zero; Parse passes them to the block either way.
	/// </summary>
	private short[] xValues;

	private short[] yValues;

	private GlyphTableSet glyphTables;

	private BitReader bitReader;

	private CodeTable codeTable;

	/// <summary>
	/// Chooses the end of Parse: when false the new block is handed to the stepper, and when true
	/// it is merged into an existing block obtained from a handle.
	/// </summary>
	private bool writeToHandle;

	public GlyphTableLoader(ExecutionContext context, bool writeToHandle)
		: base(context)
	{
		this.headerFlags = new FlagTable();
		this.tableFlags = new FlagRegistry();
		this.xValues = new short[2];
		this.yValues = new short[2];
		this.glyphTables = new GlyphTableSet();
		this.bitReader = new BitReader();
		this.codeTable = new CodeTable();
		this.writeToHandle = writeToHandle;
	}

	public override void Parse()
	{
		base.Parse();
		// ReadHeader must run first, because every flag lookup below reads the tables it fills.
		this.ReadHeader();

		short[] header = new short[4];
		this.Stepper.akti(header);
		this.headerState = this.bitReader.oxt(header);

		int decoderCount = this.RuntimeHelper.mjy();
		int[] decoderIds = this.RuntimeHelper.mjz();
		ArrayList decoders = new ArrayList();
		int itemCount = 0;
		// Only decoders whose check returns zero count, and their item counts are summed so one
		// flat array can hold every item in decoder order.
		for (int i = 0; i < decoderCount; i++)
		{
			LoopOperationBase decoder = this.Stepper.aktm(decoderIds[i]);
			if (decoder.RuntimeHelper.mjw() == 0)
			{
				decoders.Add(decoder);
				itemCount += ((BitmapDecoder)(object)decoder).ItemCount;
			}
		}

		int bitCount = 0;
		// Finds the smallest width whose power of two covers itemCount: for 5 items, power runs 1,
		// 2, 4, giving 3 bits; 0 or 1 item gives 0 bits.
		for (int power = 1; power < itemCount; power <<= 1)
		{
			bitCount++;
		}

		int itemIndex = 0;
		Block[] items = new Block[itemCount];
		foreach (LoopOperationBase decoder in decoders)
		{
			// Repeats the filter from the counting loop so the copy fills exactly itemCount slots.
			if (decoder.RuntimeHelper.mjw() != 0)
			{
				continue;
			}
			Block[] decoderItems = ((BitmapDecoder)(object)decoder).GetItems();
			for (int j = 0; j < decoderItems.Length; j++)
			{
				items[itemIndex] = decoderItems[j];
				itemIndex++;
			}
		}

		int[][] baseTable = null;
		int[][] deltaTable = null;
		int[][] lengthTable = null;
		int[][] firstTable = null;
		int[][] secondTable = null;
		int[][] thirdTable = null;
		int[][] fourthTable = null;
		int[][] extraTable = null;
		bool hasCodes = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)) != 0;
		if (hasCodes)
		{
			// Each selector maps a small flag value to one prebuilt table; a value with no case
			// leaves that table null.
			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					baseTable = this.glyphTables.aegx;
					break;
				case 1:
					baseTable = this.glyphTables.aegy;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					deltaTable = this.glyphTables.aegz;
					break;
				case 1:
					deltaTable = this.glyphTables.aeha;
					break;
				case 2:
					deltaTable = this.glyphTables.aehb;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					lengthTable = this.glyphTables.aehc;
					break;
				case 1:
					lengthTable = this.glyphTables.aehd;
					break;
				case 2:
					lengthTable = this.glyphTables.aehe;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					firstTable = this.glyphTables.aehf;
					break;
				case 1:
					firstTable = this.glyphTables.aehg;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					secondTable = this.glyphTables.aehf;
					break;
				case 1:
					secondTable = this.glyphTables.aehg;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					thirdTable = this.glyphTables.aehf;
					break;
				case 1:
					thirdTable = this.glyphTables.aehg;
					break;
			}

			switch (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)))
			{
				case 0:
					fourthTable = this.glyphTables.aehf;
					break;
				case 1:
					fourthTable = this.glyphTables.aehg;
					break;
			}

			if (this.tableFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)) == 0)
			{
				extraTable = this.glyphTables.aegs;
			}
		}

		// Both tables get one extra row beyond their entries, which is filled as a terminator
		// before the table is built.
		int[][] codeLengths = this.codeTable.ovy(36, 4);
		int[][] symbolLengths = this.codeTable.ovy(itemCount + 1, 4);
		if (!hasCodes)
		{
			symbolLengths = null;
			this.kao.yyk(bitCount);
			this.kao.yyl();
		}
		else
		{
			this.Stepper.aktk();
			// The first 32 rows take their value as the symbol itself, with a 4-bit length read
			// from the stream.
			for (int i = 0; i < 32; i++)
			{
				codeLengths[i] = new int[] { i, this.Stepper.aktl(4), 0, 0 };
			}
			codeLengths[32] = new int[] { 259, this.Stepper.aktl(4), 2, 0 };
			codeLengths[33] = new int[] { 515, this.Stepper.aktl(4), 3, 0 };
			codeLengths[34] = new int[] { 523, this.Stepper.aktl(4), 7, 0 };
			codeLengths[35] = new int[] { 0, 0, this.glyphTables.aegr };
			codeLengths = this.glyphTables.aehh(codeLengths, 35);

			for (int i = 0; i < itemCount; i++)
			{
				symbolLengths[i] = new int[] { i, 0, 0, 0 };
			}

			// Run-length decoding of item lengths: a code up to 256 is a literal length, codes
			// 257–512 repeat the previous length, and higher codes write zeros. For example, 259
			// copies the previous length to the next 3 items and 515 writes 3 zeros. Both run
			// loops also stop at itemCount, so a long run cannot write past the items.
			int index = 0;
			while (index < itemCount)
			{
				int code = this.kan.aehh(codeLengths).yyt();
				if (code <= 256)
				{
					symbolLengths[index++][1] = code;
				}
				else if (code <= 512)
				{
					code -= 256;
					while (code != 0 && index < itemCount)
					{
						symbolLengths[index][1] = symbolLengths[index - 1][1];
						index++;
						code--;
					}
				}
				else
				{
					code -= 512;
					while (code != 0 && index < itemCount)
					{
						symbolLengths[index++][1] = 0;
						code--;
					}
				}
			}

			// Terminator row at index itemCount, which is why the table was sized itemCount + 1.
			symbolLengths[itemCount][1] = 0;
			symbolLengths[itemCount][2] = this.glyphTables.aegr;
			symbolLengths = this.glyphTables.aehh(symbolLengths, itemCount);
			this.Stepper.aktk();
		}

		// These header values are fetched one after another in this order and passed straight into
		// the block.
		bool hasCallback = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)) != 0;
		int mode = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		int width = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		int height = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		bool isCompact = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0)) != 0;
		int firstValue = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		int lastValue = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		int callbackId = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
		if (hasCallback)
		{
			this.kao.yxx(callbackId, (Callback)null);
		}

		Block block = new Block(this.oxi, this.oxj, this.kao, this.kan, this.kap);
		block.ajhm(hasCodes, hasCallback, this.headerState, mode, itemCount, symbolLengths, bitCount, items, width, height, isCompact, firstValue, lastValue, baseTable, deltaTable, lengthTable, firstTable, secondTable, thirdTable, fourthTable, extraTable, callbackId, this.xValues, this.yValues, this.Stepper);
		if (!this.writeToHandle)
		{
			// In store mode the block is tagged with an id from the runtime helper before it is
			// handed to the stepper.
			block.ajhk = this.RuntimeHelper.mju();
			this.Stepper.akti(block);
		}
		else
		{
			// In handle mode the decoded block is merged into the handle's block, using a flag
			// value widened to long.
			FontHandle handle = this.Stepper.akth(this.RuntimeHelper.mka());
			Block target = handle.rti();
			int handleFlag = this.oxm.GetFlagValue(PdfNamedAction.b(string.Empty, 0));
			target.ajhm(block, this.oxk, this.oxl, (long)handleFlag);
		}
		this.Stepper.aktk();
	}

	private void ReadHeader()
	{
		short[] buffer = new short[2];
		this.Stepper.akti(buffer);
		int flags = this.bitReader.oxu(buffer);
		this.headerFlags.setFlags(flags);
		if (this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 3)) != 0)
		{
			short[] tableBuffer = new short[2];
			this.Stepper.akti(tableBuffer);
			flags = this.bitReader.oxu(tableBuffer);
			this.tableFlags.setFlags(flags);
		}

		bool hasBounds = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 3)) != 0;
		int boundsMode = this.headerFlags.GetFlagValue(PdfNamedAction.b(string.Empty, 3));
		// Bounds are read only when both header checks agree, in x, y, x, y order, so slot 0 of
		// each array is filled before slot 1.
		if (hasBounds && boundsMode == 0)
		{
			this.xValues[0] = this.kat();
			this.yValues[0] = this.kat();
			this.xValues[1] = this.kat();
			this.yValues[1] = this.kat();
		}
	}
}

internal class PackedFlagEntry : OperationBase
{
	private bool active;
	private short index;
	private uint offset;
	private short level;

	public short Index()
	{
		return this.index;
	}

	public void SetIndex(short value)
	{
		this.index = value;
	}

	public bool IsActive()
	{
		return this.active;
	}

	public void SetIsActive(bool value)
	{
		this.active = value;
	}

	public uint Offset()
	{
		return this.offset;
	}

	public void SetOffset(uint value)
	{
		this.offset = value;
	}

	public short Level()
	{
		return this.level;
	}

	public void SetLevel(short value)
	{
		this.level = value;
	}

	/// <summary>
	/// Reads a 16-bit word, a 32-bit offset and a second 16-bit word. For a first word of 0x1ABC,
	/// index becomes 0xABC from the low 12 bits and active comes from bit 12, which is 1. Level
	/// keeps the second word shifted right by 4, so its low 4 bits are dropped.
	/// </summary>
	protected override void Read(BinaryReader reader)
	{
		ushort value = reader.ReadUInt16();
		this.index = (short)(value & 0xfff);
		this.active = ((value >> 12) & 1) == 1;
		this.offset = reader.ReadUInt32();
		value = reader.ReadUInt16();
		this.level = (short)(value >> 4);
	}

	protected override void Write(BinaryWriter writer)
	{
		// Packs active into bit 12 beside the index and shifts level back up by 4, matching Read.
		ushort value = (ushort)(this.index | (this.active ? 0x1000 : 0));
		writer.Write(value);
		writer.Write(this.offset);
		writer.Write((ushort)(this.level << 4));
	}
}

internal class EntryCollection : OperationBase
{
	private ArrayList items;

	public ArrayList Items()
	{
		return this.items;
	}

	public void SetItems(ArrayList value)
	{
		this.items = value;
	}

	protected override void Read(BinaryReader reader)
	{
		// The prefix gives the byte length of the list, and operations are parsed until the stream
		// reaches that end, so the number of items is not stored.
		int length = BinaryHelper.hly(reader);
		long endPosition = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < endPosition)
		{
			SprmOperation item = new SprmOperation();
			item.Parse(reader);
			this.Items().Add(item);
		}
	}

	protected override void Write(BinaryWriter writer)
	{
		// The total size is summed before anything is written, because the length prefix must come
		// ahead of the operations.
		int size = 0;
		foreach (SprmOperation operation in this.Items())
		{
			size += operation.GetSize();
		}
		BinaryHelper.hlw(writer, size);
		foreach (SprmOperation operation in this.Items())
		{
			operation.Serialize(writer);
		}
	}

	/// <summary>
	/// Order-sensitive comparison: lists are equal only when they have the same count and each pair
	/// at the same index is equal.
	/// </summary>
	public override bool Equals2(object obj)
	{
		EntryCollection other = obj as EntryCollection;
		if (other == null)
		{
			return false;
		}
		if (this.Items().Count != other.Items().Count)
		{
			return false;
		}
		for (int i = 0; i < this.Items().Count; i++)
		{
			if (!this.Items()[i].Equals(other.Items()[i]))
			{
				return false;
			}
		}
		return true;
	}

	public EntryCollection()
	{
		this.items = new ArrayList();
	}
}

internal class OffsetRecord : RecordBase
{
	public OffsetRecord(long position)
		: base(position)
	{
		hkk(26L);
	}

	public OffsetRecord()
	{
		hkk(26L);
	}

	internal ArrayList Entries()
	{
		return hkf;
	}

	internal ArrayList Attributes()
	{
		return hkh;
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryHelper.hlx(reader);
	}

	protected override object ReadItem(BinaryReader reader)
	{
		// The position is reset to the start plus a fixed stride, so each item takes the same
		// space however many bytes TableRecord.Parse consumed.
		long position = reader.BaseStream.Position;
		TableRecord record = new TableRecord();
		record.Parse(reader);
		reader.BaseStream.Position = position + hkj();
		return record;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.hlw(writer, (long)value);
	}

	protected override void WriteItem(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		TableRecord record = (TableRecord)value;
		record.Serialize(writer);
		// Short records are padded with zero bytes up to 22: a 15-byte record gets 7 zeros. Longer
		// records are left as written.
		long written = writer.BaseStream.Position - position;
		if (written < 22L)
		{
			writer.Write(new byte[22L - written]);
		}
	}

	/// <summary>
	/// Linear search of the key list for the first match, returning the record at the same index in
	/// the parallel attribute list; it returns null when the key is absent.
	/// </summary>
	internal TableRecord FindItem(long key)
	{
		int found = -1;
		for (int i = 0; i < hkf.Count; i++)
		{
			if ((long)hkf[i] == key)
			{
				found = i;
				break;
			}
		}
		if (found == -1)
		{
			return null;
		}
		return Attributes()[found] as TableRecord;
	}
}
