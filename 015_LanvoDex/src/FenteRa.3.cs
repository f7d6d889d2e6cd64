using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#if LANVODEX_CSS_WORD_GROUP
internal class BoxConverter : ValueParser2<Box>
{
	public override string Format(Box value)
	{
		switch (value)
		{
		case Box.BorderBox:
			return ".";
		case Box.PaddingBox:
			return ".";
		case Box.ContentBox:
			return ".";
		}
		throw new ArgumentException(".");
	}

	public override bool TryParse(string cssValue, out Box value)
	{
		string keyword = cssValue.ToLower();
		if (keyword != null)
		{
			if (keyword == ".")
			{
				value = Box.BorderBox;
				return true;
			}
			if (keyword == ".")
			{
				value = Box.PaddingBox;
				return true;
			}
			if (keyword == ".")
			{
				value = Box.ContentBox;
				return true;
			}
		}
		throw new ArgumentException(".");
	}

	public override bool TryParse(Token scanner, out Box value)
	{
		switch (scanner.Kind)
		{
		case TokenType.KeywordBorderBox:
			value = Box.BorderBox;
			return true;
		case TokenType.KeywordPaddingBox:
			value = Box.PaddingBox;
			return true;
		case TokenType.KeywordContentBox:
			value = Box.ContentBox;
			return true;
		}
		value = Box.BorderBox;
		return false;
	}
}
#endif

internal class DupOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		object top = stack.Pop();
		stack.Push(top);
		stack.Push(top);
	}
}

internal class DivideOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double divisor = ConvertNumeric(stack.Pop());
		double num = ConvertNumeric(stack.Pop());
		stack.Push(num / divisor);
	}
}

internal class AddOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double addend = ConvertNumeric(stack.Pop());
		double num = ConvertNumeric(stack.Pop());
		stack.Push(num + addend);
	}
}

internal class XorOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		object right = stack.Pop();
		object obj = stack.Pop();
		if (obj.GetType() == typeof(int))
		{
			int num = (int)ConvertNumeric(obj);
			int num2 = (int)ConvertNumeric(right);
			stack.Push(num ^ num2);
		}
		else
		{
			bool flag = (bool)obj;
			bool flag2 = (bool)right;
			stack.Push(flag != flag2);
		}
	}
}

internal class OrOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		object right = stack.Pop();
		object obj = stack.Pop();
		if (obj.GetType() == typeof(int))
		{
			int num2 = (int)ConvertNumeric(obj);
			int num3 = (int)ConvertNumeric(right);
			stack.Push(num2 | num3);
			return;
		}
		bool flag = (bool)obj;
		bool flag2 = (bool)right;
		stack.Push(flag || flag2);
	}
}

#if LANVODEX_CSS_WORD_GROUP
internal class NamedValueRecord : SerializableBase
{
	private ChunkRecord header;

	private string label;

	private ListContainer body;

	internal ChunkRecord Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	internal ListContainer Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		Header.Read(reader);
		if (Header.Brush.BrushType == 102)
		{
			short length = BinaryHelper.ReadByteAsShort(reader);
			Label = Encoding.ASCII.GetString(reader.ReadBytes((int)length));
		}
		Body.Read(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		Header.Write(writer);
		if (Header.Brush.BrushType == 102)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(Label);
			BinaryHelper.WriteByteFromShort(writer, (short)bytes.Length);
			writer.Write(bytes);
		}
		Body.Write(writer);
	}

	public NamedValueRecord()
		: base()
	{
		header = new ChunkRecord();
		label = "";
		body = new ListContainer();
	}
}
#endif

internal class LongPairRecord : SerializableBase
{
	private long start;

	private long end;

	internal long Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	internal long End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		End = BinaryHelper.ReadUInt32AsLong(reader);
		Start = BinaryHelper.ReadUInt32AsLong(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		BinaryHelper.WriteInt32FromLong(writer, End);
		BinaryHelper.WriteInt32FromLong(writer, Start);
	}
}

internal class TableWriter : ContainerRecord4
{
	public static ValueStore CreateDefaultHeader()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(15);
		store.ReplaceInt(61441);
		return store;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (!ValueStore.ReadAndMatch(CreateDefaultHeader(), reader))
		{
			throw new Exception(".");
		}
	}

	private void CountShapes(ref short count, ValueReader2 record)
	{
		ValueReader2 current = record;
		while (current.Value is ShapeRecord)
		{
			count = (short)(count + 1);
			current = (current.Value as ShapeRecord).ClientRecord;
			if (current == null)
			{
				return;
			}
		}
		count = (short)(count + 1);
	}

	protected override DrawingRecordHeader CreateHeader()
	{
		DrawingRecordHeader header = CreateDefaultHeader().BuildValueRecord();
		BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
		short count = 0;
		foreach (ValueReader2 child in Children)
		{
			CountShapes(ref count, child);
			child.Write(binaryWriter);
		}
		header.Offset = binaryWriter.BaseStream.Length;
		header.Category = count;
		binaryWriter.Close();
		return header;
	}

	protected override SerializableBase CreateChild()
	{
		return new ValueReader2();
	}
}

internal class BaseRecord : BlipBinaryRecord
{
	private Envelope footer;

	internal Envelope Footer
	{
		get
		{
			return footer;
		}
	}

	internal BaseRecord()
		: base()
	{
		Header = new DrawingRecordHeader();
		footer = new Envelope();
	}

	public static ValueStore CreateTemplate()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(0);
		store.AddShort(980);
		store.AddShort(981);
		store.ReplaceInt(61466);
		return store;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		ReadPayload(reader);
		Header.Read(reader);
		Extra = reader.ReadBytes(16);
		if (HasExtra)
		{
			Trailer = reader.ReadBytes(16);
		}
		Footer.Read(reader);
		Data = reader.ReadBytes((int)(Header.Offset - ComputeLength()));
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		ValueStore store = CreateTemplate();
		store.ReplaceShort(ComputeTag());
		Header = store.BuildValueRecord();
		long position = writer.BaseStream.Position;
		Header.Write(writer);
		if (Extra != null)
		{
			writer.Write(Extra);
		}
		if (Trailer != null)
		{
			writer.Write(Trailer);
		}
		Footer.Write(writer);
		long position2 = writer.BaseStream.Position;
		writer.Write(Data, 0, Data.Length);
		long position3 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		Header.Offset = position3 - position2 + ComputeLength();
		Header.Write(writer);
		writer.BaseStream.Position = position3;
	}

	protected virtual short ComputeTag()
	{
		if (Extra != null && Trailer != null)
		{
			return 981;
		}
		return 980;
	}

	protected virtual int ComputeLength()
	{
		if (Header.Category != 980)
		{
			return 66;
		}
		return 50;
	}

	protected override bool HasExtra => IsExtended();

	protected virtual bool IsExtended()
	{
		return Header.Category == 981;
	}

	protected override void ReadPayload(BinaryReader reader) => ValidateHeader(reader);

	protected virtual void ValidateHeader(BinaryReader reader)
	{
		if (!ValueStore.ReadAndMatch(CreateTemplate(), reader))
		{
			throw new Exception(".");
		}
	}
}

internal class AlternateRecord : BaseRecord
{
	protected override bool IsExtended()
	{
		return Header.Category == 535;
	}

	public static ValueStore CreateAlternateTemplate()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(0);
		store.AddShort(534);
		store.AddShort(535);
		store.ReplaceInt(61467);
		return store;
	}

	protected override short ComputeTag()
	{
		if (Extra != null && Trailer != null)
		{
			return 534;
		}
		return 535;
	}

	protected override int ComputeLength()
	{
		if (Header.Category == 534)
		{
			return 50;
		}
		return 66;
	}

	protected override void ValidateHeader(BinaryReader reader)
	{
		if (!ValueStore.ReadAndMatch(CreateAlternateTemplate(), reader))
		{
			throw new Exception(".");
		}
	}
}

internal class LegacyRecord : BaseRecord
{
	public static ValueStore CreateLegacyTemplate()
	{
		ValueStore store = new ValueStore();
		store.ReplaceExtraShort(0);
		store.AddShort(1346);
		store.AddShort(1347);
		store.ReplaceInt(61468);
		return store;
	}

	protected override bool IsExtended()
	{
		return Header.Category == 1347;
	}

	protected override short ComputeTag()
	{
		if (Extra != null && Trailer != null)
		{
			return 1347;
		}
		return 1346;
	}

	protected override int ComputeLength()
	{
		if (Header.Category != 1346)
		{
			return 66;
		}
		return 50;
	}

	protected override void ValidateHeader(BinaryReader reader)
	{
		if (!ValueStore.ReadAndMatch(CreateLegacyTemplate(), reader))
		{
			throw new Exception(".");
		}
	}
}
