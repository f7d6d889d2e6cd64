/// <summary>
/// Parses a font stream into the TrueTypeFont passed in, driving several helpers that share one
/// OffsetStreamReader. Each helper reads from the reader's current position, so the calls must keep
/// their order. The serializer reads a header, fills four CharMap structures through RangeWriter
/// and reads the top-level FontContext. It then takes one of two paths: per-entry descendant
/// contexts plus a payload, or a single table. Finally it stores a value derived from one
/// structure's entry count.
/// </summary>
internal class DocumentSerializer
{
	private OffsetStreamReader reader;

	private TrueTypeFont font;

	private byte headerSize;

	private RangeWriter rangeWriter;

	private FilteredStreamWriter streamWriter;

	private GlyphTableBuilder glyphTableBuilder;

	private TableReader tableReader;

	private ByteArrayWriter payloadReader;

	public DocumentSerializer(OffsetStreamReader reader, TrueTypeFont font)
	{
		this.reader = reader;
		this.font = font;
		rangeWriter = new RangeWriter(reader);
		streamWriter = new FilteredStreamWriter(this, reader);
		glyphTableBuilder = new GlyphTableBuilder(font, reader);
		tableReader = new TableReader(font, reader);
		payloadReader = new ByteArrayWriter(font, reader);
	}

	public TrueTypeFont Serialize()
	{
		reader.ReadByte();
		reader.ReadByte();
		// The third byte is the header length; seeking to it skips any header bytes beyond the
		// four read here.
		headerSize = reader.ReadByte();
		reader.ReadRequiredByte();
		reader.Seek(headerSize);
		font.CharMap().aapt().aiqa(headerSize);
		rangeWriter.asyu(font.CharMap().aapv());
		rangeWriter.asyu(font.CharMap().aapw());
		rangeWriter.asyu(font.CharMap().aapx());
		rangeWriter.asyu(font.CharMap().aapy());
		font.SourceFont(new FontContext(true));
		// Only entry 0's offset and length feed the top-level context.
		font.CharMap().aapw().aqdg(0, out var offset, out var length);
		streamWriter.WriteRange(font.SourceFont(), font.CharMap().aapw().aqdi(), offset, length);
		reader.Seek(font.SourceFont().amyu().aaqy);
		rangeWriter.asyu(font.CharMap().aapz());
		glyphTableBuilder.BuildTables(font.CharMap().aaqb());
		// The metrics info's hidden flag chooses between reading descendant contexts with a
		// payload and reading one table.
		if (((PropertyHolderBase)(object)font.FontMetricsInfo()).IsHidden())
		{
			reader.Seek(font.SourceFont().amyu().aarn);
			rangeWriter.asyu(font.CharMap().aaqa());
			// One context is created per entry of aaqa, and each is read from that entry's own
			// start and count.
			font.DescendantFonts(new FontContext[font.CharMap().aaqa().aqdh()]);
			for (int i = 0; i < font.CharMap().aaqa().aqdh(); i++)
			{
				font.DescendantFonts()[i] = new FontContext(false);
				font.CharMap().aaqa().aqdg(i, out var start, out var count);
				streamWriter.WriteRange(font.DescendantFonts()[i], font.CharMap().aaqa().aqdi(), start, count);
			}
			payloadReader.ReadPayload(font.CharMap().aapu());
		}
		else
		{
			tableReader.ReadTable(font.CharMap().aaqc());
		}
		font.CharMap().aapt().aiqb(ComputeSize((ushort)font.CharMap().aapy().aqdh()));
		return font;
	}

	/// <summary>
	/// Returns 0 when aaqp is 1; otherwise count picks a threshold value, e.g. 500 gives 107, 2000
	/// gives 1131 and 40000 gives 32768.
	/// </summary>
	internal int ComputeSize(ushort count)
	{
		int result;
		if (font.SourceFont().amyu().aaqp == 1)
		{
			result = 0;
		}
		else if (count < 1240)
		{
			result = 107;
		}
		else if (count < 33900)
		{
			result = 1131;
		}
		else
		{
			result = 32768;
		}
		return result;
	}
}
