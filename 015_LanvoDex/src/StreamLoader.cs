/// <summary>
/// Font conversion that, for font proxies only, ensures the default glyph is listed, parses the
/// symbol data of the first outline entry, and appends that entry's underlying stream to the output
/// buffer.
/// </summary>
internal class StreamLoader : FontConverterBase
{
	public override void Convert()
	{
		// Fonts that are not proxies are left unconverted and nothing is written.
		FontProxy proxy = font as FontProxy;
		if (proxy == null)
		{
			return;
		}
		using (ChunkBuffer buffer = new ChunkBuffer(output, false))
		{
			DataSource source = (DataSource)proxy.Definition();
			if (!proxy.Descriptor().Contains(GlyphReference.Default))
			{
				proxy.Descriptor().Add(GlyphReference.Default);
			}
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				using (SubStreamReader reader = new SubStreamReader(font.Outline().Entries()[0].Data(), 0L))
				{
					Writer writer = new Writer();
					byte[] bytes = reader.ReadBytes(source.Tables().HeaderTable().Size());
					stream.Write(bytes, 0, bytes.Length);
					// Reads from the symbol table position through its length inclusive, e.g.
					// position 40 and length 100 give 61 bytes.
					bytes = reader.ReadBytes((int)(source.Tables().SymbolTable().Length() - source.Tables().SymbolTable().Position() + 1L));
					stream.Write(bytes, 0, bytes.Length);
					ContentParser3 parser = new ContentParser3(reader);
					SymbolRecord record = new SymbolRecord();
					parser.Parse(record);
					Serializer serializer = new Serializer();
					serializer.Serialize(writer, record);
				}
			}
			byte[] data;
			// Disposing this reader also closes the entry's base stream.
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(font.Outline().Entries()[0].Data().BaseStream()))
			{
				data = binaryReader.ReadBytes((int)font.Outline().Entries()[0].Data().BaseStream().Length);
			}
			buffer.Append(data);
		}
	}

	public StreamLoader()
	{
	}
}
