/*
 * Decodes named properties into fields of an IRecordSource. Parse maps each property name to a
 * method that calls __n4a44dc15364204a80fe80e90().xcc() one or more times, converts each double by
 * cast and stores the results on source. When the emitBytes flag passed to the constructor is
 * true, several of those methods also append bytes from ByteConverter.afwr, plus one or two
 * trailing bytes, to the shared MemoryStream and set hasOutput. Those emitted values add a field
 * of the RecordHeader supplied through SetHeader, so the header has to be set before such a
 * property is parsed. Callers read the results afterwards through Output() and HasOutput().
 */
using System;
using System.IO;
using System.Collections;

internal class RecordWriter : ReaderBase, IRecordSink
{
	/// <summary>
	/// Target object; every Write method stores its converted values into fields of this instance.
	/// </summary>
	private IRecordSource source;

	/// <summary>
	/// Accumulates emitted bytes across calls; it is created once in the constructor and never
	/// reset here, so bytes from successive block properties are appended in parse order.
	/// </summary>
	private MemoryStream output;

	/// <summary>
	/// Created empty in the constructor; in this class it is only handed out through
	/// PendingItems().
	/// </summary>
	private ArrayList pendingItems;

	/// <summary>
	/// Becomes true after the first emitted block and goes back to false only when a caller uses
	/// SetHasOutput(false).
	/// </summary>
	private bool hasOutput;

	private bool emitBytes;

	private RecordHeader header;

	public RecordWriter(IReaderContext context, IRecordSource source, bool emitBytes)
		: base(context)
	{
		this.source = source;
		output = new MemoryStream();
		pendingItems = new ArrayList();
		this.emitBytes = emitBytes;
	}

	/// <summary>
	/// Names not listed fall through the switch and are ignored without any xcc() call.
	/// DataStorageRectangle and Figure both set lrq, so whichever of them is parsed last wins.
	/// </summary>
	public override void Parse(string name)
	{
		switch (name)
		{
		case "AlternateLayout":
			WriteLroValue();
			break;
		case "BlockProgressionDirection":
			WriteLrpValue();
			break;
		case "CaretStops":
			WriteLrrValue();
			break;
		case "CharacterSpacing":
			WriteLrsValue();
			break;
		case "ClipToBounds":
			WriteLrtValue();
			break;
		case "ColorSubstitutionBehavior":
			WriteColorQuad();
			break;
		case "CompositeFonts":
			WriteLsdLong();
			break;
		case "Concavity":
			WriteDoubleArray();
			break;
		case "ControlsData":
			WriteLshBlock();
			break;
		case "ControlsDataRectangle":
			WriteLsiBlock();
			break;
		case "CrossRotateText":
			WriteLscBlock();
			break;
		case "DataStorageData":
			WriteLskPair();
			break;
		case "DataStorageRectangle":
			WriteLrqUInt();
			break;
		case "DashStyle":
			WriteLruBool();
			break;
		case "DeviceFontName":
			WriteLrvLong();
			break;
		case "DigitCulture":
			WriteLrwLong();
			break;
		case "EmbeddedFonts":
			WriteLrxLong();
			break;
		case "EmbeddedObjects":
			WriteLryInt();
			break;
		case "EmbeddedObjectRectangle":
			WriteLrzInt();
			break;
		case "EnableColorManagement":
			WriteLsaMatrix();
			break;
		case "EndPoint":
			WriteLsfLong();
			break;
		case "Figure":
			WriteLrqUIntAgain();
			break;
		case "FixedPage":
			WriteLspUInt();
			break;
		case "FixedSignature":
			WriteLsnUInt();
			break;
		case "FontFacename":
			WriteEmpty();
			break;
		case "FontObf":
			WriteLsqTriple();
			break;
		case "FontObfGuid":
			WriteLsuLong();
			break;
		case "FontObfSignData":
			WriteLsvLong();
			break;
		case "FontUri":
			WriteLswLong();
			break;
		case "Glyphs":
			WriteLsxLong();
			break;
		case "GlyphsAtlas":
			WriteLsyLong();
			break;
		case "GlyphsAtlasOriginX":
			WriteLszBlock();
			break;
		case "GlyphsAtlasOriginY":
			WriteLtaBlock();
			break;
		case "GlyphsColumns":
			WriteLtbUInt();
			break;
		}
	}

	public void WriteLroValue()
	{
		// The cast to uint truncates toward zero, so 3.7 becomes 3.
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lro = (uint)num;
	}

	public void WriteLrpValue()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrp = (uint)num;
	}

	public void WriteLrrValue()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrr = (uint)num;
	}

	public void WriteLrsValue()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrs = (uint)num;
	}

	public void WriteLrtValue()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrt = (uint)num;
	}

	public void WriteColorQuad()
	{
		// The four values fill the QuadColor constructor in reverse order, so the first value read
		// becomes its last argument.
		double first = __n4a44dc15364204a80fe80e90().xcc();
		double second = __n4a44dc15364204a80fe80e90().xcc();
		double third = __n4a44dc15364204a80fe80e90().xcc();
		double fourth = __n4a44dc15364204a80fe80e90().xcc();
		source.lse = new QuadColor(fourth, third, second, first);
	}

	public void WriteLsdLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsd = (long)num;
	}

	public void WriteDoubleArray()
	{
		// The array is filled from the highest index down: with a length of 3, the first value
		// read lands in lsg[2] and the last in lsg[0]. A length of 0 gives an empty array and no
		// xcc() calls.
		source.lsg = new double[__n4a44dc15364204a80fe80e90().xby()];
		for (int num = source.lsg.Length - 1; num >= 0; num--)
		{
			source.lsg[num] = __n4a44dc15364204a80fe80e90().xcc();
		}
	}

	public void WriteLshBlock()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		// The stored field keeps the raw truncated value, while the emitted value adds the
		// header's lra. With xcc 10.9 and lra 5, lsh becomes 10 and afwr receives 15.
		source.lsh = (long)xcc;
		if (emitBytes)
		{
			// Header() returns whatever SetHeader stored, so a header must already be set whenever
			// emitBytes is true.
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lra);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(15);
			SetHasOutput(true);
		}
	}

	public void WriteLsiBlock()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		source.lsi = (long)xcc;
		if (emitBytes)
		{
			// Same pattern as WriteLshBlock, but the added offset comes from lqz and a different
			// trailing byte follows.
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lqz);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(16);
			SetHasOutput(true);
		}
	}

	public void WriteLscBlock()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		source.lsj = (long)xcc;
		if (emitBytes)
		{
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lrc);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(18);
			SetHasOutput(true);
		}
	}

	public void WriteLskPair()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		double xcc2 = __n4a44dc15364204a80fe80e90().xcc();
		// The first value read goes to lsl and into the emitted offset, and the second goes only
		// to lsk.
		source.lsk = (long)xcc2;
		source.lsl = (uint)xcc;
		if (emitBytes)
		{
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lre);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(18);
			SetHasOutput(true);
		}
	}

	public void WriteLrqUInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrq = (uint)num;
	}

	public void WriteLruBool()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		// Convert.ToBoolean maps 0 to false and any other value, such as 2.5, to true.
		source.lru = Convert.ToBoolean(xcc);
	}

	public void WriteLrvLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrv = (long)num;
	}

	public void WriteLrwLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrw = (long)num;
	}

	public void WriteLrxLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrx = (long)num;
	}

	public void WriteLryInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lry = (int)num;
	}

	public void WriteLrzInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrz = (int)num;
	}

	public void WriteLsaMatrix()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		double num2 = __n4a44dc15364204a80fe80e90().xcc();
		double num3 = __n4a44dc15364204a80fe80e90().xcc();
		double num4 = __n4a44dc15364204a80fe80e90().xcc();
		double num5 = __n4a44dc15364204a80fe80e90().xcc();
		double num6 = __n4a44dc15364204a80fe80e90().xcc();
		// The six values are stored in reverse, so the first value read becomes the last array
		// element.
		source.lsa = new MatrixValue(new double[6] { num6, num5, num4, num3, num2, num });
	}

	public void WriteLsfLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsf = (long)num;
	}

	public void WriteLrqUIntAgain()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lrq = (uint)num;
	}

	public void WriteLspUInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsp = (uint)num;
	}

	public void WriteLsnUInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsn = (uint)num;
	}

	/// <summary>
	/// Makes no xcc() call, so parsing FontFacename changes nothing on source or output.
	/// </summary>
	public void WriteEmpty()
	{
	}

	public void WriteLsqTriple()
	{
		// The third value read goes to lsq, the second to lss and the first to lst, and then lrn
		// is set to true.
		double num2 = __n4a44dc15364204a80fe80e90().xcc();
		double num3 = __n4a44dc15364204a80fe80e90().xcc();
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsq = (uint)num;
		source.lss = (uint)num3;
		source.lst = (uint)num2;
		source.lrn = true;
	}

	public void WriteLsuLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsu = (long)num;
	}

	public void WriteLsvLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsv = (long)num;
	}

	public void WriteLswLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsw = (long)num;
	}

	public void WriteLsxLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsx = (long)num;
	}

	public void WriteLsyLong()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.lsy = (long)num;
	}

	public void WriteLszBlock()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		source.lsz = (long)xcc;
		if (emitBytes)
		{
			// Unlike the single-byte block methods, two trailing bytes follow the afwr bytes here,
			// and the added offset comes from lrd.
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lrd);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(12);
			Output().WriteByte(36);
			SetHasOutput(true);
		}
	}

	public void WriteLtaBlock()
	{
		double xcc = __n4a44dc15364204a80fe80e90().xcc();
		source.lta = (long)xcc;
		if (emitBytes)
		{
			// Same two-byte pattern as WriteLszBlock, with the offset taken from lrb and a
			// different second trailing byte.
			byte[] bytes = ByteConverter.afwr((int)xcc + Header().lrb);
			Output().Write(bytes, 0, bytes.Length);
			Output().WriteByte(12);
			Output().WriteByte(37);
			SetHasOutput(true);
		}
	}

	public void WriteLtbUInt()
	{
		double num = __n4a44dc15364204a80fe80e90().xcc();
		source.ltb = (uint)num;
	}

	/// <summary>
	/// Returns the stream itself, not a copy, so callers see every byte written so far and any
	/// later writes append to it.
	/// </summary>
	public MemoryStream Output()
	{
		return output;
	}

	public ArrayList PendingItems()
	{
		return pendingItems;
	}

	public bool HasOutput()
	{
		return hasOutput;
	}

	public void SetHasOutput(bool value)
	{
		hasOutput = value;
	}

	public RecordHeader Header()
	{
		return header;
	}

	/// <summary>
	/// Must be called before parsing any block property while emitBytes is true, because the block
	/// methods read their offsets from this header.
	/// </summary>
	public void SetHeader(RecordHeader value)
	{
		header = value;
	}
}
