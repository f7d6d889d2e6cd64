/*
 * Collects serialized PDF objects in an in-memory buffer and records each object's start offset in
 * the xna table. On Save it emits that table as text lines ahead of the object bytes, as this
 * stream's data. WriteObject must be called for every object before Save, because Save reads the
 * buffer and the table as they stand.
 */
using System;
using System.IO;

using LanvoDex;
using LanvoDex.Security;

	internal partial class PdfDocumentSerializer : PdfStream
	{
		private MemoryStream buffer;
		private StreamWriter writer;
		private IDocumentHandle context;
		private PdfDocumentBase document;
		internal int GetObjectCount()
		{
			return xna.Count;
		}
		internal PdfDocumentSerializer(PdfDocumentBase document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			this.document = document;
			buffer = new MemoryStream(1000);
			context = new ParseContext(buffer);
			context.__n4e07408562bedb8b60ce05c1(this.document);
			xna = new ObjectTable(16);
		}
		public void WriteObject(PdfObject2 obj, ObjectRecord record)
		{
			// The context's current write position is the offset recorded for this object,
			// alongside record.amau.
			long num = context.__n4e07408562bedb8b60ce05c1();
			xna.__n4523540f1504cd17100c4835(num, record.amau);
			PdfSecurity security = document.Security;
			bool enabled = security.Enabled;
			// Security is switched off while the object writes itself, so its data goes out
			// unencrypted, and the previous setting is put back afterward.
			security.Enabled = false;
			obj.__n4e07408562bedb8b60ce05c1(context);
			security.Enabled = enabled;
			context.__n4e07408562bedb8b60ce05c1("\n");
		}
		public int FindObjectIndex(long offset)
		{
			return xna.__n4ec9599fc203d176a301536c(offset);
		}
		public override void Save(IDocumentHandle handle)
		{
			MemoryStream memoryStream = new MemoryStream((int)buffer.Length + 100);
			try
			{
				writer = new StreamWriter(memoryStream);
				// Each line holds the table's value for an offset, then the offset. Flushing
				// before reading Position makes startxref equal the byte length of these lines,
				// which is where the object data begins.
				WriteObjectOffsets();
				writer.Flush();
				kkp("startxref", new PdfNumber(writer.BaseStream.Position));
				CopyBuffer();
				writer.Flush();
				thm(memoryStream.ToArray());
			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
			kkp("startxref", new PdfNumber(xna.Count));
			kkp("trailer", new PdfName("\n"));
			base.thk(handle);
		}
		private void CopyBuffer()
		{
			byte[] array = buffer.ToArray();
			writer.BaseStream.Write(array, 0, array.Length);
		}
		private void WriteObjectOffsets()
		{
			foreach (long item in xna.__n59e19706d51d39f66711c265())
			{
				writer.Write(xna.__n6f4b6612125fb3a0daecd279(item));
				writer.Write(" ");
				writer.Write(item);
				writer.Write(" \n");
			}
		}
		private class ObjectEntry
		{
			internal PdfObject2 entry;
			internal int index;
			internal ObjectEntry(PdfObject2 entry)
			{
				this.entry = entry;
				index = 0;
			}
		}
	}
