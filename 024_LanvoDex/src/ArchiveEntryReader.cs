using System.IO;

internal class ArchiveEntryReader : FontSubsetWriter
{
	public override void Execute()
	{
		EmbeddedFontInstance embedded = qcn as EmbeddedFontInstance;
		if ((object)embedded == null)
		{
			return;
		}
		using (OutputBuffer outputBuffer = new OutputBuffer(ᜁ, false))
		{
			EmbeddedFontInstance font = (EmbeddedFontInstance)qcn;
			FontInstance fallback = (FontInstance)embedded.Fallback();
			// ᜄ is called with GlyphCode.lmi only when ᜂ returns false for it.
			if (!font.Descriptor().ᜂ(GlyphCode.lmi))
			{
				font.Descriptor().ᜄ(GlyphCode.lmi);
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (BinaryStreamReader reader = new BinaryStreamReader(qcn.Context().ᜅ()[0].ᜁ(), 0L))
				{
					FieldTable table = new FieldTable();
					byte[] data = reader.ReadBytes(fallback.Cmap().ᜅ().ᜁ());
					memoryStream.Write(data, 0, data.Length);
					// The byte count is the inclusive span from ᜂ to ᜁ, plus one; for example, 10
					// to 19 gives 10 bytes.
					data = reader.ReadBytes((int)(fallback.Cmap().ᜉ().ᜁ() - fallback.Cmap().ᜉ().ᜂ() + 1L));
					memoryStream.Write(data, 0, data.Length);
					// The decoder starts where the two reads left the reader, fills counter, and
					// sprḈ then uses counter to build table.
					PayloadDecoder decoder = new PayloadDecoder(reader);
					Counter2 counter = new Counter2();
					decoder.ᜀ(counter);
					sprḈ tableBuilder = new sprḈ();
					tableBuilder.ᜀ(table, counter);
				}
			}
			byte[] array;
			using (BinaryReader binaryReader = new BinaryReader(qcn.Context().ᜅ()[0].ᜁ().ᜀ()))
			{
				// The whole stream is read, with its Length cast to int, and the bytes go to
				// outputBuffer.
				array = binaryReader.ReadBytes((int)qcn.Context().ᜅ()[0].ᜁ().ᜀ().Length);
			}
			outputBuffer.ᜀ(array);
		}
	}
}
