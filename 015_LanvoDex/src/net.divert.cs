/*
 * Groups several layout-conversion and binary-record helpers. A weighted per-column distance
 * compares two value rows. A layout action first breaks single-line text blocks with wide gaps
 * into separate blocks, then walks the builder and turns blocks and collections into nested format
 * objects. The remaining classes read and write a bit-packed header record, a shifted two-part
 * value, and a fixed-stride key/value table, and a factory maps record type 8 to its record class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Sums absolute per-index differences scaled by the matching weight. For example, rows (1,4) and
/// (3,1) with weights (2,0.5) give 2*2 + 3*0.5 = 5.5.
/// </summary>
internal class WeightedDistance : IDistance
{
	private TabSeparatedValues weights;

	internal WeightedDistance(TabSeparatedValues weights)
	{
		this.weights = weights;
	}

	double IDistance.Compute(TabSeparatedValues first, TabSeparatedValues second)
	{
		double result = 0.0;
		// The loop length comes from the first row only, so the second row and the weights must
		// hold at least as many values.
		for (int index = 0; index < first.Count(); index++)
		{
			result += Math.Abs(first.GetValue(index) - second.GetValue(index)) * weights.GetValue(index);
		}
		return result;
	}
}

internal class BlockSplitAction : ActionBase
{
	private ElementAdapter adapter;

	internal BlockSplitAction(ActionContext2 context)
		: base(context)
	{
		adapter = new ElementAdapter(context);
		// The adapter is enabled once here and reused for every wrapper that Process checks.
		adapter.SetEnabled(true);
	}

	/// <summary>
	/// Splitting runs before the walk so the walk sees the new one-item blocks. Cursors in the
	/// excluded list are skipped. The result stays true unless a Process call throws.
	/// </summary>
	protected override bool Execute(LayoutBuilder builder, ElementList excluded)
	{
		bool result = true;
		SplitWideLines(builder);
		foreach (Cursor cursor in builder)
		{
			if (excluded.Contains(cursor))
			{
				continue;
			}
			LayoutBlock block = cursor.GetElement() as LayoutBlock;
			if (block != null)
			{
				Process(block);
			}
			LayoutElementGroup group = cursor.GetElement() as LayoutElementGroup;
			if (group != null)
			{
				Process(group);
			}
			ElementCollection collection = cursor.GetElement() as ElementCollection;
			if (collection != null)
			{
				Process(collection);
			}
		}
		return result;
	}

	/// <summary>
	/// Only blocks with exactly one line qualify, and only when that line's first item is an
	/// unmerged TextLine with several items.
	/// </summary>
	private static void SplitWideLines(LayoutBuilder builder)
	{
		ElementBuffer buffer = new ElementBuffer();
		TextMeasurer measurer = new TextMeasurer();
		foreach (Cursor cursor in builder)
		{
			LayoutBlock block = cursor.GetElement() as LayoutBlock;
			if (block == null || block.LineCount() != 1)
			{
				continue;
			}
			TextLine line = block.GetLine(0).GetItem(0) as TextLine;
			if (line == null || line.ItemCount() == 1 || line.IsMerged())
			{
				continue;
			}
			SizeF size = measurer.MeasureString(PdfNamedAction.b("", 19), ((FlowTextElement)((PointPath)line).GetItem(0)).FormatReference());
			// The gap threshold is the width of a reference string in the first element's format,
			// scaled by the block's scale. For example, a width of 6 at scale 2 gives a threshold
			// of 12.
			float threshold = size.Width * block.Scale();
			bool hasWideGap = false;
			for (int index = 1; index < line.ItemCount(); index++)
			{
				FlowTextElement previous = (FlowTextElement)((PointPath)line).GetItem(index - 1);
				FlowTextElement current = (FlowTextElement)((PointPath)line).GetItem(index);
				if (GeometryUtil.Gap(previous, current) >= threshold)
				{
					hasWideGap = true;
					break;
				}
			}
			if (!hasWideGap)
			{
				continue;
			}
			// Each line item and each attachment becomes its own block. The original block is then
			// removed through its cursor.
			foreach (Cursor item in line)
			{
				LayoutBlock newBlock = new LayoutBlock();
				newBlock.VisitChildren(item.GetElement());
				((ElementContainer)buffer).Add(newBlock);
			}
			foreach (Cursor item in line.Attachments())
			{
				LayoutBlock newBlock = new LayoutBlock();
				newBlock.VisitChildren(item.GetElement());
				((ElementContainer)buffer).Add(newBlock);
			}
			cursor.Remove();
		}
		measurer.Dispose();
		// Clearing the builder and adding the buffer replaces the builder's contents with the
		// blocks collected above.
		builder.Clear();
		((ElementContainer)builder).AddRange(buffer);
	}

	/// <summary>
	/// The new BlockFormat is made current while the block's items are checked, and the previous
	/// format is restored afterwards.
	/// </summary>
	private void Process(LayoutBlock block)
	{
		FormatBase previousFormat = formatInfo.CurrentFormat();
		AttributeSource attributes = GetAttributes((LayoutElement)block);
		BlockFormat format = new BlockFormat(attributes);
		formatInfo.CurrentFormat().AddChild(format);
		formatInfo.SetCurrentFormat(format);
		ArrayList groups = new ArrayList();
		for (int lineIndex = 0; lineIndex < block.LineCount(); lineIndex++)
		{
			PointPath line = block.GetLine(lineIndex);
			for (int itemIndex = 0; itemIndex < line.ItemCount(); itemIndex++)
			{
				LayoutElement element = line.GetItem(itemIndex);
				// Groups are collected rather than handled inline. They are processed only after
				// the previous format is restored and the offset is set.
				if (element is LayoutElementGroup)
				{
					groups.Add(element);
					continue;
				}
				LayoutBlock wrapper = new LayoutBlock();
				wrapper.VisitChildren(element);
				wrapper.SetParent(block);
				// Each non-group item is wrapped in a temporary block parented to this block. Any
				// item the adapter does not match aborts with an exception.
				if (!((ElementMatcher)adapter).Matches(wrapper))
				{
					throw new InvalidOperationException(PdfNamedAction.b("", 16));
				}
			}
		}
		formatInfo.SetCurrentFormat(previousFormat);
		float height = (float)attributes.GetValue(FormatAttributeEnum.Height);
		RectangleF bounds = block.Bounds();
		// The offset is the block's height attribute plus its top. For example, a height of 12 at
		// Y 100 gives 112.
		formatInfo.SetOffset(height + bounds.Y);
		foreach (LayoutElementGroup group in groups)
		{
			Process(group);
		}
	}

	private void Process(ElementCollection collection)
	{
		formatInfo.CurrentFormat().AddChild(new CollectionFormat(collection));
	}
}

internal class HeaderRecord : BinaryRecord
{
	private ushort identifier;

	private ushort kind;

	private ushort kindValue;

	private ushort option;

	private ushort optionValue;

	private ushort length;

	private RecordData data = new RecordData();

	public ushort GetIdentifier()
	{
		return identifier;
	}

	public void SetIdentifier(ushort value)
	{
		identifier = value;
	}

	public ushort GetKind()
	{
		return kind;
	}

	public void SetKind(ushort value)
	{
		kind = value;
	}

	public ushort GetKindValue()
	{
		return kindValue;
	}

	public void SetKindValue(ushort value)
	{
		kindValue = value;
	}

	public ushort GetOption()
	{
		return option;
	}

	public void SetOption(ushort value)
	{
		option = value;
	}

	public ushort GetOptionValue()
	{
		return optionValue;
	}

	public void SetOptionValue(ushort value)
	{
		optionValue = value;
	}

	public ushort GetLength()
	{
		return length;
	}

	public void SetLength(ushort value)
	{
		length = value;
	}

	public RecordData GetData()
	{
		return data;
	}

	public void SetData(RecordData value)
	{
		data = value;
	}

	/// <summary>
	/// The identifier keeps only the low 12 bits of its word. The next two words each hold a 4-bit
	/// field in bits 0 to 3 and a value in the bits above. For example, 0x1234 gives a kind of 4
	/// and a kind value of 0x123.
	/// </summary>
	protected override void ReadFields(BinaryReader reader)
	{
		ushort value = reader.ReadUInt16();
		SetIdentifier((ushort)(value & 4095));
		value = reader.ReadUInt16();
		SetKind((ushort)(value & 15));
		SetKindValue((ushort)(value >> 4));
		value = reader.ReadUInt16();
		SetOption((ushort)(value & 15));
		SetOptionValue((ushort)(value >> 4));
		SetLength(reader.ReadUInt16());
		GetData().Read(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(GetIdentifier());
		ushort value = (ushort)(GetKind() | GetKindValue() << 4);
		writer.Write(value);
		value = (ushort)(GetOption() | GetOptionValue() << 4);
		writer.Write(value);
		writer.Write(GetLength());
		GetData().Write(writer);
	}
}

internal class PackedValue : EncodedValue
{
	private short low;

	private short high;

	public short GetLow()
	{
		return low;
	}

	public void SetLow(short value)
	{
		low = value;
	}

	public short GetHigh()
	{
		return high;
	}

	public void SetHigh(short value)
	{
		high = value;
	}

	/// <summary>
	/// For example, a high of 2 and a low of 5 encode as 0x205 shifted left once, which is 0x40A,
	/// so bit 0 is clear.
	/// </summary>
	protected override int Encode()
	{
		return (high << 8 | GetLow()) << 1;
	}

	/// <summary>
	/// Odd values are rejected. The low field takes bits 1 to 7, and the high field takes
	/// everything from bit 8 up. For example, 0x0306 gives a low of 3 and a high of 3.
	/// </summary>
	protected override void Decode(int value)
	{
		if ((value & 1) == 1)
		{
			throw new Exception(PdfNamedAction.b("", 14));
		}
		SetLow((short)(value >> 1 & 127));
		high = (short)(value >> 8);
	}

	/// <summary>
	/// Peeks at one byte and steps the position back, so the stream must be seekable. A clear bit 0
	/// means the value can be decoded.
	/// </summary>
	public bool CanRead(BinaryReader reader)
	{
		bool result = (reader.ReadByte() & 1) != 1;
		reader.BaseStream.Position -= 1L;
		return result;
	}

	/// <summary>
	/// Two values count as equal when their encodings match.
	/// </summary>
	public override bool ValueEquals(object other)
	{
		PackedValue value = other as PackedValue;
		return value != null && value.Encode().Equals(Encode());
	}
}

internal class EntryTable : FixedSizeTable
{
	public EntryTable(long count) : base(count)
	{
		SetEntrySize(12L);
	}

	public ArrayList GetKeys()
	{
		return keys;
	}

	public ArrayList GetValues()
	{
		return values;
	}

	protected override object ReadKey(BinaryReader reader)
	{
		return BinaryHelper.ReadPosition(reader);
	}

	/// <summary>
	/// After the entry is read, the position jumps to the start plus the entry size, so every value
	/// occupies the same stride whatever the entry consumed.
	/// </summary>
	protected override object ReadValue(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		TableEntry entry = new TableEntry();
		entry.Read(reader);
		reader.BaseStream.Position = position + EntrySize();
		return entry;
	}

	protected override void WriteKey(BinaryWriter writer, object key)
	{
		BinaryHelper.WritePosition(writer, (long)key);
	}

	/// <summary>
	/// Entries that write fewer than 8 bytes are zero-padded up to 8.
	/// </summary>
	protected override void WriteValue(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		TableEntry entry = (TableEntry)value;
		entry.Write(writer);
		long written = writer.BaseStream.Position - position;
		if (written < 8L)
		{
			writer.Write(new byte[8L - written]);
		}
	}
}

internal class EntryRecordFactory : RecordFactory
{
	protected override BinaryRecord CreateRecord()
	{
		return new EntryRecord();
	}

	/// <summary>
	/// Records tagged with type 8 are created as EntryRecord.
	/// </summary>
	protected override ushort RecordType()
	{
		return 8;
	}
}
