/*
 * Acts only on a PageResource target. It makes sure the page's collection holds FontTokens.tpj,
 * encodes two values into a memory stream and decodes an IndexTable that goes to
 * ImageRenderer.kzx. It then reads the first entry's whole stream and hands the bytes to the block
 * reader opened on aebf.
 */
using System.IO;

internal class StreamRecordLoader : FontWriterBase {
	public override void __n5feceb66ffc86f38d952786c() {
		PageResource page = aebe as PageResource;
		if (page == null) {
			return;
		}
		using (DataBlockReader blockReader = new DataBlockReader(aebf, false)) {
			DocumentContext context = page.__n3fdba35f04dc8c462986c992();
			// The check comes first, so the token is added only once.
			if (!page.__n6b51d431df5d7f141cbececc().agjz(FontTokens.tpj)) {
				page.__n6b51d431df5d7f141cbececc().Add(FontTokens.tpj);
			}
			using (MemoryStream memoryStream = new MemoryStream()) {
				using (EntryEncoder encoder = new EntryEncoder(aebe.__n5f9c4ab08cac7457e9111a30().vso()[0].aeax(), 0L)) {
					ImageState state = new ImageState();
					byte[] buffer = encoder.xwt(context.amgr().zwo().ahxc());
					memoryStream.Write(buffer, 0, buffer.Length);
					// The second value is an inclusive length, End minus Start plus one, so
					// offsets 10 to 19 give 10.
					buffer = encoder.xwt((int)(context.amgr().zwq().EndOffset - context.amgr().zwq().StartOffset + 1L));
					memoryStream.Write(buffer, 0, buffer.Length);
					ImageDecoder decoder = new ImageDecoder(encoder);
					IndexTable table = new IndexTable();
					decoder.asfu(table);
					new ImageRenderer().kzx(state, table);
				}
			}
			byte[] data;
			using (BinaryReader binaryReader = new BinaryReader(aebe.__n5f9c4ab08cac7457e9111a30().vso()[0].aeax().__nd4735e3a265e16eee03f5971())) {
				data = binaryReader.ReadBytes((int)aebe.__n5f9c4ab08cac7457e9111a30().vso()[0].aeax().__nd4735e3a265e16eee03f5971().Length);
			}
			blockReader.zwd(data);
		}
	}
}
