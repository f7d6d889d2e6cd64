using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class NumberReader : ByteReader
{
	public NumberReader(SegmentedByteBuffer buffer)
		: base(buffer)
	{
	}

	public PSObjectTypeEnum ReadObjectType()
	{
		byte value = Source.ReadAt(Position);
		if ((value >= 28 && value <= 29) || (value >= 32 && value <= 254))
		{
			return PSObjectTypeEnum.Int;
		}
		if (value == 30)
		{
			return PSObjectTypeEnum.Real;
		}
		return PSObjectTypeEnum.Name;
	}

	public int ReadInteger()
	{
		byte value = Source.ReadAt(Position);
		if (value == 28)
		{
			if (Position + 2 >= Source.CurrentLength)
			{
				return 0;
			}
			int high = Source.ReadAt(++Position);
			int low = Source.ReadAt(++Position);
			return (short)((high << 8) | low);
		}
		if (value == 29)
		{
			if (Position + 4 >= Source.CurrentLength)
			{
				return 0;
			}
			int byte1 = Source.ReadAt(++Position);
			int byte2 = Source.ReadAt(++Position);
			int byte3 = Source.ReadAt(++Position);
			int byte4 = Source.ReadAt(++Position);
			return (byte1 << 24) | (byte2 << 16) | (byte3 << 8) | byte4;
		}
		if (value <= 246)
		{
			return value - 139;
		}
		if (value <= 250)
		{
			if (Position + 1 >= Source.CurrentLength)
			{
				return 0;
			}
			int next = Source.ReadAt(++Position);
			return (value - 247) * 256 + next + 108;
		}
		if (value <= 254)
		{
			if (Position + 1 >= Source.CurrentLength)
			{
				return 0;
			}
			int next = Source.ReadAt(++Position);
			return -((value - 251) * 256) - next - 108;
		}
		return 0;
	}

	public double ReadReal()
	{
		Position++;
		byte current = Source.ReadAt(Position);
		StringBuilder stringBuilder = new StringBuilder();
		bool highNibble = true;
		while (true)
		{
			byte nibble = highNibble ? (byte)(current >> 4) : (byte)(current & 0xF);
			if (nibble <= 9)
			{
				stringBuilder.Append(nibble);
			}
			else
			{
				switch (nibble)
				{
				case 10:
					stringBuilder.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
					break;
				case 11:
					stringBuilder.Append(PdfNamedAction.b("", 10));
					break;
				case 12:
					stringBuilder.Append(PdfNamedAction.b("", 10));
					break;
				case 14:
					stringBuilder.Append(PdfNamedAction.b("", 10));
					break;
				case 15:
					return double.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
				}
			}
			highNibble = !highNibble;
			if (highNibble)
			{
				Position++;
				current = Source.ReadAt(Position);
			}
		}
	}

	public string ReadName()
	{
		byte value = Source.ReadAt(Position);
		if (value > 31)
		{
			throw new ObjectFormatException(PdfNamedAction.b("", 1));
		}
		if (value == 12 && Position + 1 < Source.CurrentLength)
		{
			Position++;
		}
		return PdfNamedAction.b("", 1);
	}
}
// CharStringWriter: the charstring step of the CFF reader 015 DocumentLoader.cs (DocumentWriter), which alone makes it;
// that reader is constructed by no compiled file and is out of the build, so this class is too.
#if LANVODEX_015_CFF_READER_FAMILY
internal class CharStringWriter
{
	private SubStreamReader reader;

	private DocumentWriter documentWriter;

	private OperandWriter operandWriter;

	public CharStringWriter(DocumentWriter writer, SubStreamReader streamReader)
	{
		reader = streamReader;
		documentWriter = writer;
		operandWriter = new OperandWriter(streamReader);
	}

	internal void WriteRecord(TableBuildContext context, byte[] data, int offset, int count)
	{
		PostScriptWriter writer = new PostScriptWriter();
		RecordWriter recordWriter = new RecordWriter(writer, context.Sink(), false);
		writer.SetCurrentTarget(recordWriter);
		writer.LoadObject(new SegmentedByteBuffer(data, offset, count));
		if (context.Sink().DataOffset > 0 && context.Sink().DataLength > 0)
		{
			reader.Seek(context.Sink().DataOffset);
			byte[] array = new byte[context.Sink().DataLength];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = reader.ReadByte();
			}
			PostScriptLoader loader = new PostScriptLoader();
			ActionDispatcher dispatcher = new ActionDispatcher(loader, context.Table());
			loader.SetCurrentTarget(dispatcher);
			loader.LoadObject(new SegmentedByteBuffer(array));
			if (context.Table().offset != long.MinValue)
			{
				reader.Seek(context.Sink().DataOffset + context.Table().offset);
				operandWriter.WriteOperands(context.Block());
			}
		}
		context.Position().Add(documentWriter.ResolveCode((ushort)context.Block().Length()));
	}
}
#endif
internal class OperandWriter
{
	private SubStreamReader reader;

	public OperandWriter(SubStreamReader streamReader)
	{
		reader = streamReader;
	}

	internal void WriteOperands(SearchableTable block)
	{
		block.Start(reader.Position);
		block.Length(reader.ReadUInt16Strict());
		if (block.Length() > 0)
		{
			block.Flags(reader.ReadByteChecked());
			if (block.Flags() < 1 || block.Flags() > 4)
			{
				throw new FontParseException3("Invalid index offset size.");
			}
			block.Offsets(new int[block.Length() + 1]);
			int previousOffset = 1;
			for (int i = 0; i <= block.Length(); i++)
			{
				int entryOffset = reader.ReadBigEndianInt(block.Flags());
				if (entryOffset < previousOffset)
				{
					throw new FontParseException3("Invalid index offset.");
				}
				block.Offsets()[i] = entryOffset;
				previousOffset = entryOffset;
			}
			int lastOffset = block.Offsets()[block.Offsets().Length - 1];
			int dataSize = lastOffset - 1;
			block.Data(new byte[dataSize]);
			for (int j = 0; j < block.Data().Length; j++)
			{
				block.Data()[j] = reader.ReadByte();
			}
		}
		block.End(reader.Position - 1L);
	}
}
internal partial class BoundsInfo
{
	public double lower;

	public double upper;

	public long offset = long.MinValue;

	public BoundsInfo()
	{
	}
}
internal class FontParseException3 : RenderException
{
	public FontParseException3()
	{
	}

	public FontParseException3(string message)
		: base(message)
	{
	}

	public FontParseException3(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public FontParseException3(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
internal class NamedEntry : NamedItem
{
	public override string Name
	{
		get
		{
			return "None";
		}
	}
}
internal class ContentStreamInfo : DocumentState
{
	private PdfFont2 font;

	internal ContentStreamInfo(PdfFont2 pdfFont)
	{
		font = pdfFont;
	}

	[SpecialName]
	public bool IsCompressed()
	{
		return font.GetCurrentRun().Sink().IsEnabled;
	}

	[SpecialName]
	public long GetTableSize()
	{
		return font.GetCharMap().GetTable().Length();
	}
}
internal class FormattedWriter : XmlContentWriter
{
	public FormattedWriter(Stream stream, Encoding encoding, bool leaveOpen)
		: base(stream, encoding, leaveOpen)
	{
	}

	public FormattedWriter(Stream stream, bool leaveOpen)
		: base(stream, leaveOpen)
	{
	}

	public void WriteEntry(string name, double value)
	{
		WriteAttribute(name, InvariantConvert.FormatDoublePatternC(value));
	}

	public void WriteEntry(string name, float value)
	{
		WriteAttribute(name, InvariantConvert.FormatFloatPatternC(value));
	}

	public void WriteEntry(string name, ArgbColor color)
	{
		WriteAttribute(name, string.Format("LanvoDex.Actions.PdfNamedAction.b(\"\", {0})", InvariantConvert.FormatIntPatternK(color.ToArgb())));
	}

	public void WriteEntry(string name, float x, float y)
	{
		string value = string.Format("LanvoDex.Actions.PdfNamedAction.b(\"\", {0} {1})", InvariantConvert.FormatFloatPatternC(x), InvariantConvert.FormatFloatPatternC(y));
		WriteAttribute(name, value);
	}

	public void WriteEntry(string name, RectangleF rect)
	{
		string value = string.Format("LanvoDex.Actions.PdfNamedAction.b(\"\", {0} {1} {2} {3})", new object[4]
		{
			InvariantConvert.FormatFloatPatternC(rect.X),
			InvariantConvert.FormatFloatPatternC(rect.Y),
			InvariantConvert.FormatFloatPatternC(rect.Width),
			InvariantConvert.FormatFloatPatternC(rect.Height)
		});
		WriteAttribute(name, value);
	}

	public void WriteEntry(string name, TransformMatrix matrix)
	{
		string value = string.Format("LanvoDex.Actions.PdfNamedAction.b(\"\", {0} {1} {2} {3} {4} {5})", new object[6]
		{
			InvariantConvert.FormatDoublePatternC(matrix.M11()),
			InvariantConvert.FormatDoublePatternC(matrix.M12()),
			InvariantConvert.FormatDoublePatternC(matrix.M21()),
			InvariantConvert.FormatDoublePatternC(matrix.M22()),
			InvariantConvert.FormatDoublePatternC(matrix.OffsetX()),
			InvariantConvert.FormatDoublePatternC(matrix.OffsetY())
		});
		WriteAttribute(name, value);
	}
}
internal class EmptyChecks
{
	public static bool IsEmpty(IProviderFactory element)
	{
		if (IsZeroSize(element))
		{
			return true;
		}
		if (HasContent(element))
		{
			return true;
		}
		if (!(element is PathGeometry2))
		{
			return false;
		}
		return HasContent(element as PathGeometry2);
	}

	public static bool IsZeroSize(IProviderFactory element)
	{
		if (TransformMatrix.NotEqual(element.Effect(), null))
		{
			return !element.Effect().IsIdentity();
		}
		return false;
	}

	public static bool HasContent(IProviderFactory element)
	{
		if (element.ClipPath() == null)
		{
			return false;
		}
		return element.ClipPath().GetCount() != 0;
	}

	public static bool HasContent(PathGeometry2 geometry)
	{
		if (geometry.Matrix() != null)
		{
			return true;
		}
		return geometry.Style() != null;
	}
}
