/// <summary>
/// Rewrites the data of the object that aebv refers to, and does nothing unless aebv is a
/// PdfObjectRef. It adds the FontTableTags.tqd tag to the target's collection if it is missing,
/// copies two byte ranges from the first object stream into a buffer, and parses that stream's
/// annotations into an AnnotationStore that ContentWriter2 then uses. Finally it reads all bytes of
/// the underlying stream and passes them to a DataBlock2 built over aebw.
/// </summary>
internal class ContentStreamLoader : EmbeddedFontBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		PdfObjectRef source = aebv as PdfObjectRef;
		if (source == null)
		{
			return;
		}
		using (DataBlock2 block = new DataBlock2(aebw, false))
		{
			PdfObjectRef target = (PdfObjectRef)aebv;
			ObjectInfo info = (ObjectInfo)source.__n3fdba35f04dc8c462986c992();
			// The agkr check first means the tag is added only once, however many times this runs.
			if (!target.__n6b51d431df5d7f141cbececc().agkr(FontTableTags.tqd))
			{
				target.__n6b51d431df5d7f141cbececc().Add(FontTableTags.tqd);
			}
			using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
			{
				using (ObjectStream stream = new ObjectStream(aebv.__n5f9c4ab08cac7457e9111a30().vti()[0].aebo(), 0L))
				{
					ContentState state = new ContentState();
					byte[] chunk = stream.xxn(info.amhi().zxg().ahxs());
					buffer.Write(chunk, 0, chunk.Length);
					// The range is inclusive at both ends (end minus start plus one), so a range
					// from 10 to 19 reads 10 bytes.
					chunk = stream.xxn((int)(info.amhi().zxi().apkr() - info.amhi().zxi().apkq() + 1L));
					buffer.Write(chunk, 0, chunk.Length);
					ContentReader2 contentReader = new ContentReader2(stream);
					AnnotationStore store = new AnnotationStore();
					contentReader.asgc(store);
					ContentWriter2 contentWriter = new ContentWriter2();
					contentWriter.lao(state, store);
				}
			}
			byte[] data;
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(aebv.__n5f9c4ab08cac7457e9111a30().vti()[0].aebo().__nd4735e3a265e16eee03f5971()))
			{
				// Reads the whole stream in one call, with the length taken from the same stream
				// object the reader wraps.
				data = reader.ReadBytes((int)aebv.__n5f9c4ab08cac7457e9111a30().vti()[0].aebo().__nd4735e3a265e16eee03f5971().Length);
			}
			block.zwv(data);
		}
	}

	public ContentStreamLoader()
	{
	}
}
