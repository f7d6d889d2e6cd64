/*
 * Writes a compact font from a FontDocument source. It ensures the source properties contain
 * KnownKeys.Default, then reads the header and top dictionary bytes of the first table's payload.
 * Next it reads an index into an OffsetTable2 and hands it to SubsetBuilder. Finally it copies the
 * whole payload stream of that first table to OutputStream.
 */
using System;
using System.IO;

internal class CompactFontWriter:FontWriterBase
{
	public override void Write()
	{
		FontDocument document = Source as FontDocument;
		// Any other source type returns without writing anything.
		if (document == null)
		{
			return;
		}
		using (BinaryDataWriter writer = new BinaryDataWriter(OutputStream, false))
		{
			FontDocument source = (FontDocument)Source;
			CompactFont font = (CompactFont)document.GetFont();
			if (!source.Properties().Contains(KnownKeys.Default))
			{
				source.Properties().Add(KnownKeys.Default);
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (FontDataReader reader = new FontDataReader(Source.Tables().Entries()[0].Payload(), 0L))
				{
					GlyphCollection glyphs = new GlyphCollection();
					byte[] array = reader.ReadBytes(font.TopDictionary().Header().Length());
					memoryStream.Write(array, 0, array.Length);
					// The range End is treated as inclusive, hence the +1; e.g. Start 4 and End 9
					// read 6 bytes.
					array = reader.ReadBytes((int)(font.TopDictionary().Range().End() - font.TopDictionary().Range().Start() + 1L));
					memoryStream.Write(array, 0, array.Length);
					IndexReader indexReader = new IndexReader(reader);
					OffsetTable2 table = new OffsetTable2();
					indexReader.Read(table);
					SubsetBuilder builder = new SubsetBuilder();
					builder.Build(glyphs, table);
				}
			}
			byte[] data;
			using (BinaryReader binaryReader = new BinaryReader(Source.Tables().Entries()[0].Payload().GetStream()))
			{
				// The byte count is taken from the stream's Length, which requires a stream that
				// reports its length.
				data = binaryReader.ReadBytes((int)Source.Tables().Entries()[0].Payload().GetStream().Length);
			}
			writer.WriteBytes(data);
		}
	}
}
