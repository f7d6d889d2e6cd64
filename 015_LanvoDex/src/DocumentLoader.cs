/*
 * Reads a binary structure from a SubStreamReader into a PdfFont2 in a fixed order.
 * DocumentWriter.Write drives the pass and hands each char map section to helpers built in its
 * constructor. The helpers share one reader and one font, so each step either relies on where the
 * previous step left the reader or seeks first. A compressed flag on the font's state chooses
 * between decoding one table and reading a set of runs plus a trailing block, which
 * ContentStreamWriter2 reads.
 */
using System;
using System.Runtime.Serialization;

#region Members
internal class DocumentWriter
{
    #region Constructor
    public DocumentWriter(SubStreamReader xdoc, PdfFont2 doc)
    {
        this.xdoc = xdoc;
        this.doc = doc;

        this.helper = new OperandWriter(xdoc);
        this.ids = new CharStringWriter(this, xdoc);

        this.info = new TableWriter2(doc, xdoc);
        this.settings = new TableDecoder(doc, xdoc);
        this.trailer = new ContentStreamWriter2(doc, xdoc);
    }
    #endregion

    #region Methods
	public PdfFont2 Write()
	{
		int offset;
		int length;

		// The third header byte is kept and used as the offset to seek to, so the sections that
		// follow are read from there.
		xdoc.ReadByte();
		xdoc.ReadByte();
		this.minorVersion = xdoc.ReadByte();
		xdoc.ReadRequiredByte();
		xdoc.Seek(minorVersion);

		doc.GetCharMap().xpa().aeuo((int)minorVersion);

		helper.WriteOperands(doc.GetCharMap().xpc());
		helper.WriteOperands(doc.GetCharMap().xpd());
		helper.WriteOperands(doc.GetCharMap().xpe());
		helper.WriteOperands(doc.GetCharMap().xpf());

		doc.SetCurrentRun(new TableBuildContext(true));
		// Entry 0 of the xpd index gives the offset and length of the record that fills the
		// current run.
		doc.GetCharMap().xpd().aldy(0, out offset, out length);
		ids.WriteRecord(doc.GetCurrentRun(), doc.GetCharMap().xpd().aldy(), offset, length);

		// The current run's sink was filled by the record just written, so its offsets are only
		// valid from here on.
		xdoc.Seek(doc.GetCurrentRun().Sink().xqf);
		helper.WriteOperands(doc.GetCharMap().xpg());
		info.BuildTables(doc.GetCharMap().xpi());

		if (!((DocumentState)doc.Transform).IsCompressed)
		{
			settings.DecodeTable(doc.GetCharMap().xpj());
		}

		if (((DocumentState)doc.Transform).IsCompressed)
		{
			xdoc.Seek(doc.GetCurrentRun().Sink().xqu);
			helper.WriteOperands(doc.GetCharMap().xph());
			// Allocates one run per entry in the xph index, and fills each one from that entry's
			// offset and length.
			doc.SetRuns(new TableBuildContext[doc.GetCharMap().xph().aldz()]);

			for (int index = 0; index < doc.GetCharMap().xph().aldz(); index++)
			{
				doc.GetRuns()[index] = new TableBuildContext(false);
				doc.GetCharMap().xph().aldy(index, out offset, out length);
				ids.WriteRecord(doc.GetRuns()[index], doc.GetCharMap().xph().aldy(), offset, length);
			}

			trailer.WriteContent(doc.GetCharMap().xpb());
		}

		// This comes last because ResolveCode reads the current run's sink, which the pass fills.
		doc.GetCharMap().xpa().aeun(ResolveCode((ushort)doc.GetCharMap().xpf().aldz()));

		return doc;
	}

    /// <summary>
    /// Returns 0 when the current run's sink has xpw equal to 1. Otherwise the result depends on
    /// the count: 500 gives 107, 2000 gives 1131 and 40000 gives 32768.
    /// </summary>
    internal int ResolveCode(ushort value)
    {
        int result = default(int);

		if (doc.GetCurrentRun().Sink().xpw == 1)
		{
			result = 0;
		}
		else if (value < 1240)
		{
			result = 107;
		}
		else if (value < 33900)
		{
			result = 1131;
		}
		else
		{
			result = 32768;
		}

		return result;
    }
    #endregion

    #region Var
    private SubStreamReader xdoc;
    private PdfFont2 doc;
    private byte minorVersion;

    private OperandWriter helper;
    private CharStringWriter ids;

    private TableWriter2 info;
    private TableDecoder settings;
    private ContentStreamWriter2 trailer;
    #endregion
}

internal class ContentStreamWriter2
{
	#region Constructor
	public ContentStreamWriter2(PdfFont2 doc, SubStreamReader xdoc)
	{
	  this.xdoc = xdoc;
	  this.doc = doc;
	}
	#endregion

	#region Methods
	public void WriteContent(ByteRunDecoder stream)
	{
		// Reads a format byte at the sink's xqv offset and sizes the data from it. Format 0 takes
		// the length from the font's transform. Format 3 reads a 16-bit little-endian count, so a
		// count of 4 gives 4 * 3 + 2 = 14 bytes. Any other format leaves an empty array.
		xdoc.Seek(doc.GetCurrentRun().Sink().xqv);
		stream.Flag = xdoc.ReadByte();

		int length = 0;
		byte format = stream.Flag;

		if (format == 0)
		{
			length = (int)doc.Transform().__nd4735e3a265e16eee03f5971();
		}
		else if (format == 3)
		{
			int count = xdoc.ReadUInt16LittleEndian();
			length = count * 3 + 2;
		}

		stream.Data = new byte[length];

		for (int index = 0; index < stream.Data.Length; index++)
		{
			stream.Data[index] = xdoc.ReadByte();
		}
	}
	#endregion

	#region Var
	private SubStreamReader xdoc;
	private PdfFont2 doc;
	#endregion
}
    
internal class CodecException : RenderException
{
	public CodecException()
	{}

	public CodecException(string msg)
		: base(msg)
	{}
	
	public CodecException(string msg, Exception innerExpection)
		: base(msg, innerExpection)
	{}

	public CodecException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{}
}
#endregion
